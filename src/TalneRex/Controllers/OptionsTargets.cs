using System.Collections.Generic;
using InControl;
using UnityEngine;

// What the options menu and its debug page set: lights, lock-on, triggers, unlocks, the player's survival systems, the console.
public static class IRSControl
{
    public static bool usingMemoryColor = true;
    public static void SetUsingMemoryColor(bool inUsing) { usingMemoryColor = inUsing; }
}

public static class CameraLock
{
    public static int lockonMinimumRequiredEnemyCount = 1;
    public static void SetLockonMinimumRequiredEnemyCount(int inCount) { lockonMinimumRequiredEnemyCount = inCount; }
}

public static class AdaptiveTriggers
{
    public static bool UseAdaptiveTriggers = true;
}

public static class UserMessagePanel
{
    public static bool tutorialAssistActive = true;
    public static void SetTutorialAssistActive(bool inActive) { tutorialAssistActive = inActive; }
}

public static class HealthSystem
{
    public static bool doNotCollectPickups;
}

public static class CustomizeUnlocks
{
    public enum MapID
    {
        CameoMarioHat
    }
}

// The items given to the player once, by ID.
public static class ItemGetPanel
{
    public static readonly HashSet<int> _items = new HashSet<int>();

    /// <summary>
    /// Only the first add of an ID can log; a silent first add marks it, so a later loud add stays
    /// quiet.
    /// </summary>
    public static void AddItem(int inID, bool inSilent)
    {
        if (_items.Add(inID) && !inSilent)
            Debug.Log("Item got: " + inID);
    }
}

// The debug console: commands are kept in its history and logged.
public static class CommandConsole
{
    public static readonly List<string> history = new List<string>();

    public static void Interpret(string inCommand)
    {
        // Blank commands are dropped; all others are stored and logged trimmed.
        if (string.IsNullOrWhiteSpace(inCommand))
            return;
        history.Add(inCommand.Trim());
        Debug.Log("> " + inCommand.Trim());
    }
}

// The player's survival stats, as the debug sliders set them.
public abstract class SurvivalSystem
{
    public int frameDelta;
    /// <summary>
    /// Each subclass picks which of the player's stats this system reads and writes.
    /// </summary>
    protected abstract Player.Stat Stat(Player inPlayer);

    public float amount
    {
        // With no player the amount reads 0 and writes are dropped.
        get { return Player.Instance != null ? Stat(Player.Instance).value : 0f; }
        set { if (Player.Instance != null) Stat(Player.Instance).value = value; }
    }
}

public class ExhaustionSystem : SurvivalSystem
{
    public static readonly ExhaustionSystem instance = new ExhaustionSystem();
    protected override Player.Stat Stat(Player inPlayer) => inPlayer.stats.current.exhaustion;
}

public class HungerSystem : SurvivalSystem
{
    public static readonly HungerSystem instance = new HungerSystem();
    public float outsideHungerMult = 1f;
    protected override Player.Stat Stat(Player inPlayer) => inPlayer.stats.current.hunger;
}

public class TemperatureSystem : SurvivalSystem
{
    public static readonly TemperatureSystem instance = new TemperatureSystem();
    protected override Player.Stat Stat(Player inPlayer) => inPlayer.stats.current.cold;
}

// A switch pulled along its track; value 0 is rest, 1 is fully pulled.
public class PullswitchPiece : MonoBehaviour
{
    public static float pullswitchDistance = 1f;
    public float value;

    /// <summary>
    /// Clamped to 0..1; e.g. 1.4 becomes 1 and -0.2 becomes 0.
    /// </summary>
    public void SetValue(float inValue) { value = Mathf.Clamp01(inValue); }
    public void ResetForGrandPrix() { value = 0f; }
}

// Attracts the particles of a particle field; the field can be turned off.
public class ParticleAttractor : MonoBehaviour
{
    public bool fieldOn = true;
    public void ToggleParticleField() { fieldOn = !fieldOn; }
}

// Rumble of the active controller; the last motor speeds asked for are kept.
public class GamepadState
{
    public float lowRumble, highRumble;

    /// <summary>
    /// The speeds are only stored here; nothing in this class drives a motor.
    /// </summary>
    public void JoyRumble(float inLow, float inHigh)
    {
        lowRumble = inLow;
        highRumble = inHigh;
    }
}

namespace TalneRex.Controllers
{
    public static class ControllerManager
    {
        public class Controller
        {
            /// <summary>
            /// Attached means InControl has an active device other than its null device.
            /// </summary>
            public bool controllerAttached => InputManager.ActiveDevice != InputDevice.Null;
        }

        public static readonly GamepadState gamepadState = new GamepadState();
        static readonly Controller _controller = new Controller();

        /// <summary>
        /// Every caller gets the same shared Controller.
        /// </summary>
        public static Controller GetController() => _controller;
    }
}

namespace TalneRex.Data
{
    public static class Options
    {
        public enum BossShakeIntensity
        {
            off,
            reduced,
            full
        }

        public static BossShakeIntensity bossShakeIntensity = BossShakeIntensity.full;
    }
}
