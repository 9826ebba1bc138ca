/*
 * Drives a boss's sounds and music through its behaviour tree blackboard. The sound methods play
 * pooled sound groups at the boss and set whether the continuous player repeats. Update runs a
 * music timer, and each time the animator's StaticIsActive flag flips, it swaps the blackboard's
 * CurMusic and StaticMusic between the static and non-static clips, but only while the timer is
 * within waitTimeForMusic. SetPlayerOn lets the timer keep running. OnEnable disables
 * musicTrigger, and OnDisable re-enables it after the player dies.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using NodeCanvas.Framework;
using NodeCanvas.BehaviourTrees;
using MalbersAnimations;

public class TutorialBoss : Boss
{
    [Header("TutorialBoss Class Variables")]

    [Header("Sound")]
    public PoolNames.MasterAudioSound kneelRockSound;
    public PoolNames.MasterAudioSound kneelSnowSound;
    /// <summary>
    /// The one-shot sounds set PlayContinuously to false before playing, and the long attack and
    /// movement sounds set it to true.
    /// </summary>
    public PlaySoundGroupContinuous playSoundGroupContinuous;
    public PoolNames.MasterAudioSound idleBreath;
    public PoolNames.MasterAudioSound attackLong;
    public PoolNames.MasterAudioSound attack;
    public PoolNames.MasterAudioSound targetLost;
	public PoolNames.MasterAudioSound movementLong;
	public PoolNames.MasterAudioSound movementShort;
	public MusicTrigger musicTrigger;
    public MusicManager.MusicClip playWhenStaticOnStart = MusicManager.MusicClip.None;
    public MusicManager.MusicClip playWhenNotStaticOnStart = MusicManager.MusicClip.music_tut_boss_active;
    public float waitTimeForMusic;

    public BehaviourTreeOwner _behaviorTree;
	/// <summary>
	/// Last seen value of StaticIsActive, so Update reacts only on the frame the flag changes.
	/// </summary>
	public bool _staticAnimatorParameter;
    public float _curWaitTimeForMusic;
    public bool _playerOn = false;

    public override void Awake()
    {
        base.Awake();
        _animator.SetBool("ResetOnExit", false);
    }

    public void PlayTargetLostSound()
    {
        playSoundGroupContinuous.PlayContinuously = false;
        targetLost.Play(this.transform);
    }

    public void PlayMovementLongSound()
    {
        playSoundGroupContinuous.PlayContinuously = true;
        movementLong.Play(this.transform);
    }

    public void PlayMovementShortSound()
    {
        playSoundGroupContinuous.PlayContinuously = false;
        movementShort.Play(this.transform);
    }

    public void PlayAttackSound()
    {
        playSoundGroupContinuous.PlayContinuously = false;
        attack.Play(this.transform);
    }

    public void PlayAttackLongSound()
    {
        playSoundGroupContinuous.PlayContinuously = true;
        attackLong.Play(this.transform);
    }

    public void StartBehaviorTree()
    {
        _behaviorTree.StartBehavior();
    }

    public override void SetPlayerOn(Player inPlayer)
    {
		// Logs the blackboard's music and build-up variables before passing the player to the base
		// and setting _playerOn, which stops Update from zeroing the music timer.
		Debug.Log(GetType().Name + " TriggerEnd - contents of blackboard");
		Variable curMusicCheck;
		_behaviorTree.blackboard.GetVariable("CurMusic", out curMusicCheck);
		Debug.Log(curMusicCheck);
		Variable staticMusicCheck;
		_behaviorTree.blackboard.GetVariable("StaticMusic", out staticMusicCheck);
		Debug.Log(staticMusicCheck);

		Variable buildUpCheck;
		_behaviorTree.blackboard.GetVariable("BuildUp", out buildUpCheck);
		Debug.Log(buildUpCheck);
        base.SetPlayerOn(inPlayer);
        _playerOn = true;
    }

    public override void Update()
    {
		base.Update();

        // For example, with waitTimeForMusic at 5, static turning on 3 s into the timer swaps to
        // the static clip. Turning on at 6 s leaves the music unchanged, though the flag is still
        // recorded.
        _curWaitTimeForMusic += Time.deltaTime;

		//Watch staticIsActive
		if (!_staticAnimatorParameter && _animator.GetBool("StaticIsActive"))
        {
            if (_curWaitTimeForMusic <= waitTimeForMusic)
            {
                // Swaps only when the non-static clip is current, so any other clip on the
                // blackboard is left alone.
                if (_behaviorTree.blackboard.GetVariableValue<MusicManager.MusicClip>("CurMusic") == playWhenNotStaticOnStart)
                {
                    _behaviorTree.blackboard.SetVariableValue("CurMusic", playWhenStaticOnStart);
                    _behaviorTree.blackboard.SetVariableValue("StaticMusic", playWhenStaticOnStart);
                }
            }

            _staticAnimatorParameter = true;
        }
		else if (_staticAnimatorParameter && !_animator.GetBool("StaticIsActive"))
		{
			Variable curMusicCheck;
			_behaviorTree.blackboard.GetVariable("CurMusic", out curMusicCheck);
			Debug.Log(curMusicCheck);
			Variable staticMusicCheck;
			_behaviorTree.blackboard.GetVariable("StaticMusic", out staticMusicCheck);
			Debug.Log(staticMusicCheck);

			Variable buildUpCheck;
			_behaviorTree.blackboard.GetVariable("BuildUp", out buildUpCheck);
			Debug.Log(buildUpCheck);
			_staticAnimatorParameter = false;

            // A dead target restarts the timer, so the swap back below passes the time check
            // whenever waitTimeForMusic is not negative.
            if (_behaviorTree.blackboard.GetVariableValue<bool>("TargetIsDead"))
            {
                _curWaitTimeForMusic = 0;
            }

			if (_curWaitTimeForMusic <= waitTimeForMusic)
            {
                if (_behaviorTree.blackboard.GetVariableValue<MusicManager.MusicClip>("CurMusic") == playWhenStaticOnStart)
                {
                    _behaviorTree.blackboard.SetVariableValue("CurMusic", playWhenNotStaticOnStart);
                    _behaviorTree.blackboard.SetVariableValue("StaticMusic", playWhenNotStaticOnStart);
                }
            }
        }

		// Before SetPlayerOn, the timer is held at zero on every non-static frame. Afterwards,
		// only a dead target resets it.
		if (!_staticAnimatorParameter && _playerOn == false)
            _curWaitTimeForMusic = 0;

    }

    public void PlayKneelAnimEventSound()
    {
        // TerrainId is compared with the Snow value cast to int. Any other id plays the rock
        // sound.
        if (_behaviorTree.blackboard.GetVariableValue<int>("TerrainId") == (int)GroundSurfaceType.Snow)
            kneelSnowSound.Play(this.transform);
        else
            kneelRockSound.Play(this.transform);
    }

    public override void OnDisable()
    {
        // Only when the player is dead and a music trigger is assigned is the trigger re-enabled
        // and this component disabled.
        if (TalneRex.Manager.SceneHelper.Instance.PlayerDead == true && musicTrigger)
        {
            musicTrigger.enabled = true;
            this.enabled = false;
        }
    }

    public override void OnEnable()
    {
		// Without a player instance, the boss deactivates its own GameObject.
		if (Player.Instance == null)
		{
			this.gameObject.SetActive(false);
		}

		if (musicTrigger)
            musicTrigger.enabled = false;
    }

    public void Dead()
    {
        StartCoroutine(DeadCR());
        _animator.FreezeMotions();
        _animator.ApplyAnimatorMotion();
    }

    // The boss's death plays its dead effect.
    public System.Collections.IEnumerator DeadCR()
    {
        yield return FxEvent("Dead", null);
    }
}
