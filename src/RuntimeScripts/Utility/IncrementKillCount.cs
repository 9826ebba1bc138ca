/*
 * Counts a kill in player data when a chosen actor dies. OnEnable subscribes OnDeath to
 * targetActor.onDeath and OnDisable unsubscribes, so only deaths while enabled count. OnDeath
 * ignores the actor passed in and bumps the counter matching killType.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.Utility
{
    public class IncrementKillCount : MonoBehaviour
    {
        public KillType killType;
        public Actor targetActor;

        #region Set/Get
        public enum KillType
        {
            Animal,
            Undead,
            Champion,
        }
        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnEnable() { targetActor.onDeath += OnDeath; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDisable() { targetActor.onDeath -= OnDeath; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDeath(Actor inActor)
        {
            TalneRex.Data.PlayerData data = TalneRex.Manager.DataManager.Instance.PlayerData;
            // A killType value outside the three cases changes no counter.
            switch (killType)
            {
                case KillType.Animal: data.AnimalKillCount++; break;
                case KillType.Undead: data.UndeadKillCount++; break;
                case KillType.Champion: data.ChampionKillCount++; break;
            }
        }
        #endregion
    }

}
