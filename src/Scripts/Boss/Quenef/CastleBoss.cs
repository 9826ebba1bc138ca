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
        targetLost.Play(transform);
    }

    public void PlayMovementLongSound()
    {
        movementLong.Play(transform);
    }

    public void PlayMovementShortSound()
    {
        movementShort.Play(transform);
    }

    public void PlayAttackSound()
    {
        attack.Play(transform);
    }

    public void PlayAttackLongSound()
    {
        attackLong.Play(transform);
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
            if (player == null || player.IsKnockedDown)
            {
                _playerOn = false;
            }

            if (_playerOn)
                _curWaitTimeForMusic += Time.deltaTime;
            else
                _curWaitTimeForMusic = 0;
        }
    }

    public void PlayKneelAnimEventSound()
    {
        if (CheckSurfaceTypeUnderCharacter() == GroundSurfaceType.Snow)
            kneelSnowSound.Play(transform);
        else
            kneelRockSound.Play(transform);
    }

    public void Dead()
    {
        _isDead = true;
        FxEvent("Dead", null);
    }
}
