using TalneRex.Data;
using UnityEngine;

// What the pause menu reaches besides the windows: loading, limbo, help, echo mode and the respawn save.
public class LimboMotionDetector : MonoBehaviour
{
    public static LimboMotionDetector Instance;
    public bool _dieRotationSet;

    public void Awake()
    {
        // The detector that woke last is the one reached through Instance.
        Instance = this;
    }

    // Loading from limbo turns the player to face the way it died.
    public void SetDieRotation()
    {
        // Only records the request as a flag; nothing in this class clears it.
        _dieRotationSet = true;
    }
}

public static class TypeheadFeedbackLink
{
    public static string helpURL;

    /// <summary>
    /// Opens whatever helpURL holds at the moment of the call.
    /// </summary>
    public static void OpenHelpScriptPreferred()
    {
        Application.OpenURL(helpURL);
    }
}

// Ends echo mode, leaving the player and its bike where they stand.
public static class PersistentGame
{
    public static Vector3 _endPosition, _endForward, _endBikePosition, _endBikeForward;
    public static string _endWorldScene;

    public static void EndEchoMode(PlayerSave inRespawnSave, string inWorldScene, Vector3 inPosition, Vector3 inForward, Vector3 inBikePosition, Vector3 inBikeForward)
    {
        // These are kept for later reads. Apart from leaving echo mode, nothing moves now.
        _endWorldScene = inWorldScene;
        _endPosition = inPosition;
        _endForward = inForward;
        _endBikePosition = inBikePosition;
        _endBikeForward = inBikeForward;
        // With no GameMain the end point is still stored, but the echo flag is untouched.
        if (GameMain.Inst != null)
            GameMain.Inst.InEchoMode = false;
    }
}

public partial class GameManager
{
    // The running game's state: the save the player respawns from.
    public class GameState
    {
        /// <summary>
        /// Null when no GameMain exists, so callers must check.
        /// </summary>
        public PlayerSave GetRespawnSave() => GameMain.Inst != null ? GameMain.Inst._reloadPlayerSave : null;
    }

    public static readonly GameState state = new GameState();
}

namespace TalneRex
{
    public static class ScenarioToggle
    {
        public enum ScenarioState
        {
            Normal,
            EchoMode
        }

        /// <summary>
        /// Worked out from GameMain on every read; Normal when there is none.
        /// </summary>
        public static ScenarioState scenarioState => GameMain.Inst != null && GameMain.Inst.InEchoMode ? ScenarioState.EchoMode : ScenarioState.Normal;
    }
}

namespace TalneRex.Data
{
    public static class GlobalManager
    {
        public static bool isLoadingGame;
    }
}
