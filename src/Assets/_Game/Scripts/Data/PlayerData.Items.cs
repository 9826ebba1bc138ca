using System;
using UnityEngine;

namespace TalneRex.Data
{
    // What the item data use of the player's data: the sounds of using items and the inventory.
    public partial class PlayerData
    {
        [Serializable]
        public class PlayerAudio
        {
            public PlayerData _owner;
            public AudioSource _source;
            public AudioClip craftingJunkClip;
            public AudioClip hookRepairClip;
            public AudioClip meleeRepairClip;
            public AudioClip setOnFireClip;

            // The player's own audio source, added on the player when it has none.
            public AudioSource PlayerSource
            {
                get
                {
                    if (_source == null && _owner != null && _owner.Actor != null)
                    {
                        _source = _owner.Actor.GetComponent<AudioSource>();
                        if (_source == null)
                            _source = _owner.Actor.gameObject.AddComponent<AudioSource>();
                    }
                    return _source;
                }
            }

            public AudioSource PlayerInteract => PlayerSource;
        }

        public PlayerAudio _playerAudioData;
        public PlayerAudio _playerAudio => _playerAudioData ?? (_playerAudioData = new PlayerAudio { _owner = this });

        public Inventory Inventory => Inventory.Instance;

        // Projectiles the player has for each kind of ranged weapon, by SRProjectile.ProjectileType.
        public int[] compatibleProjectileCounts = new int[Enum.GetValues(typeof(SRProjectile.ProjectileType)).Length];

        // Conditions met once in the game that change what items do.
        public System.Collections.Generic.List<OneTimeConditionType> _oneTimeConditions = new System.Collections.Generic.List<OneTimeConditionType>();

        public bool HasOneTimeCondition(OneTimeConditionType inCondition)
        {
            return _oneTimeConditions.Contains(inCondition);
        }

        // The totems found in chests that the player has not been given yet become the player's.
        public void CheckForTotemFragments()
        {
            LocalSaveManager.OverallGameDataCount count = LocalSaveManager.GetOverallGameDataCount();
            TotemAmount += count.totemChestCount - count.totemChestCountGiven;
            count.totemChestCountGiven = count.totemChestCount;
        }
    }

    public enum OneTimeConditionType
    {
        RangedHealth
    }
}
