/*
 * Plays this boss's sounds through MAH.PlaySfx and tracks how long a player has stayed on it.
 * SetPlayerOn raises a flag that Update clears when the player is dazed or no player is set; while
 * the flag holds, _curWaitTimeForMusic grows by frame time, otherwise it is zeroed. Dead sets
 * _isDead, which stops this tracking.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class CastleBoss : Boss
{
    [Header("CastleBoss Class Variables")]
    public float onBossLocomotionSpeed;
    public float offBossLocomotionSpeed;
    public float onBossLocomotionSpeedChange;
    public float _onBossLocomotionSpeedModifier;
    [Header("Sound")]
    public PoolNames.MasterAudioSound kneelRockSound;
    public PoolNames.MasterAudioSound kneelSnowSound;
    public PlaySoundGroupContinuous playSoundGroupContinuous;
    public PoolNames.MasterAudioSound idleBreath;
    public PoolNames.MasterAudioSound attackLong;
    public PoolNames.MasterAudioSound attack;
    public PoolNames.MasterAudioSound targetLost;
    public PoolNames.MasterAudioSound movementLong;
    public PoolNames.MasterAudioSound movementShort;

    public float waitTimeForMusic;
    public NodeCanvas.BehaviourTrees.BehaviourTreeOwner _behaviorTree;
    public float _curWaitTimeForMusic;
    public bool _playerOn;
    public bool _isDead;

    public override void Awake()
    {
        base.Awake();
    }

    public void PlayTargetLostSound()
    {
        MAH.PlaySfx(targetLost);
    }

    public void PlayMovementLongSound()
    {
        MAH.PlaySfx(movementLong);
    }

    public void PlayMovementShortSound()
    {
        MAH.PlaySfx(movementShort);
    }

    public void PlayAttackSound()
    {
        MAH.PlaySfx(attack);
    }

    public void PlayAttackLongSound()
    {
        MAH.PlaySfx(attackLong);
    }

    public void StartBehaviorTree()
    {
    }

    public override void SetPlayerOn(Player inPlayer)
    {
        _playerOn = true;
    }

    public override void Update()
    {
        base.Update();

        if (_isDead == false)
        {
            // Checked every frame, so one dazed frame drops the flag and zeroes the timer until
            // SetPlayerOn is called again.
            if (PlayerController.Instance.IsDazed || player == null)
            {
                _playerOn = false;
            }

            if (_playerOn)
                _curWaitTimeForMusic += Time.deltaTime;
            else
                _curWaitTimeForMusic = 0;
        }
    }

    /// <summary>
    /// A world progression flag picks the kneel sound: snow once it is set, rock otherwise.
    /// </summary>
    public void PlayKneelAnimEventSound()
    {
        if (SM.GetBool(WorldProgressionTags.Quenef_SnowPostActive))
            MAH.PlaySfx(kneelSnowSound);
        else
            MAH.PlaySfx(kneelRockSound);
    }

    /// <summary>
    /// Setting _isDead before the FX leaves the music timer frozen at its last value.
    /// </summary>
    public void Dead()
    {
        _isDead = true;
        StartCoroutine(FxEvent("Dead", null));
    }
}
