/*
 * Holds the stat state shown on screen: upgrade counts, highlight times for the health and stamina
 * rings and burn icons, a heart counter, and a spawner that shows upgrade effects on the player.
 * AwakeHud links the spawner to this player, and before that the spawner shows nothing. AddStamina
 * and AddHealth change the current stats directly.
 */
using System;
using UnityEngine;
using TalneRex.Objects;

// The player's stats on screen: health and stamina rings, burn icons and upgrade effects.
public partial class Player
{
    [Serializable]
    public class AbilityCache
    {
        public int healthUpgradeTimes;
        public int staminaUpgradeTimes;
    }

    [Serializable]
    public class HealthUi
    {
        public Renderer healthBarRenderer;
        public float highlightTime;

        public void AnimateGainHealthHighlight(float inTime) { highlightTime = inTime; }
    }

    [Serializable]
    public class StaminaUi
    {
        public Renderer mainRingRenderer;
        public WheelMesh mainRingWheelMesh;
        public float highlightTime;

        public void AnimateGainStaminaHighlight(float inTime) { highlightTime = inTime; }
    }

    [Serializable]
    public class StatsDisplay
    {
        public HealthUi healthUi = new HealthUi();
        public StaminaUi staminaUi = new StaminaUi();
    }

    [Serializable]
    public class BurnIcon
    {
        public float healthHighlightTime;
        public float staminaHighlightTime;

        public void HighlightHealth(float inTime) { healthHighlightTime = inTime; }
        public void HighlightStamina(float inTime) { staminaHighlightTime = inTime; }
    }

    // Spawns the upgrade effect on the player while a stat ring fills.
    [Serializable]
    public class StatGainEffect
    {
        public Transform attach;
        public Player _owner;

        public void PopulateHealth(PoolNames.PoolManagerObj inEffect, float inDuration, float inScale) { Populate(inEffect); }
        public void PopulateStamina(PoolNames.PoolManagerObj inEffect, float inDuration, float inScale) { Populate(inEffect); }

        void Populate(PoolNames.PoolManagerObj inEffect)
        {
            // Spawns at the attach transform, or at the player when none is set, turned the way
            // the player faces.
            if (_owner != null)
                _owner.EffectAndSound(inEffect, null, attach != null ? attach.position : _owner.transform.position, _owner.transform.eulerAngles);
        }
    }

    // Counts the hearts shown over the camera after resting.
    [Serializable]
    public class HpCounter
    {
        public int counter;

        public void IncreaseCounter() { counter++; }
    }

    public AbilityCache CachedPlayerAbility = new AbilityCache();
    public StatsDisplay UIStatsDisplay = new StatsDisplay();
    public BurnIcon StatBurnIcon = new BurnIcon();
    public StatGainEffect AddStaminaHealth = new StatGainEffect();
    public HpCounter hpOnCamera = new HpCounter();

    partial void AwakeHud()
    {
        AddStaminaHealth._owner = this;
    }

    public FireSystemReceiver GetFire()
    {
        return GetComponent<FireSystemReceiver>();
    }

    public void AddStamina(float inAmount, bool inShowEffect, bool inPlaySound, OnAddingStaminaType inType)
    {
        StaminaStat stamina = stats.current.stamina;
        // Stamina is capped at the combined maximum: value 80 plus 30 with a maximum of 100 gives
        // 100. A negative amount lowers it with no floor.
        stamina.value = Mathf.Min(stamina.value + inAmount, stamina.CombinedMax);
    }

    public void AddHealth(float inAmount, bool inShowEffect, OnAddingHealthType inType)
    {
        // An upgrade first raises the maximum by the same amount, so a full bar stays full:
        // 100/100 plus 20 gives 120/120. Other types add to the value with no cap here.
        if (inType == OnAddingHealthType.HealthUpgrade)
            stats.current.health.max += inAmount;
        stats.current.health.value += inAmount;
    }
}

public enum OnAddingStaminaType
{
    Regular,
    Food,
    Upgrade
}

public enum OnAddingHealthType
{
    Regular,
    Food,
    HealthUpgrade
}
