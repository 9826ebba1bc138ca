/*
 * Plays the yeti's configured sound groups through playSoundGroupContinuous, starts its behaviour
 * tree, and ends a grab of _player in one of two ways. ReleaseAtMouth waits 0.4 seconds, unparents
 * the player, sets it Idle and kills it, which pauses all stopwatches. Release puts the player
 * back on the nav mesh, resumes the stopwatches, sets it Climbing and spawns the end cutscene.
 * Dead sets a "Dead" blackboard variable on a child behaviour tree.
 */
using NodeCanvas.BehaviourTrees;
using NodeCanvas.DialogueTrees;
using NodeCanvas.Framework;
using TalneRex.Puzzle;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Yeti : Boss {
    [Header("Yeti Class Variables")]
    [Header("Camera Controllers")]
    public TPCamera.ThirdPersonCameraController grabCameraLeft;
    public TPCamera.ThirdPersonCameraController grabCameraRight;

    public CutsceneController endCutscene;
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

	/// <summary>
	/// StartBehaviorTree starts this tree. Dead does not read this field; it looks up a
	/// BehaviourTreeOwner among the children instead.
	/// </summary>
	public BehaviourTreeOwner _behaviorTree;
	public Player _player;

    public override void Awake() {
		base.Awake();

	}

	public void PlayTargetLostSound() {
		playSoundGroupContinuous.PlaySound(targetLost.ToString());
    }

	public void PlayMovementLongSound() {
		playSoundGroupContinuous.PlaySound(movementLong.ToString());
    }

	public void PlayMovementShortSound() {
		playSoundGroupContinuous.PlaySound(movementShort.ToString());
    }

	public void PlayAttackSound() {
		playSoundGroupContinuous.PlaySound(attack.ToString());
    }

	public void PlayAttackLongSound() {
		playSoundGroupContinuous.PlaySound(attackLong.ToString());
    }

	public void StartBehaviorTree() {
		_behaviorTree.StartBehavior();
    }

	public void PlayKneelAnimEventSound() {
		playSoundGroupContinuous.PlaySound(kneelRockSound.ToString());
		playSoundGroupContinuous.PlaySound(kneelSnowSound.ToString());
    }

	public void Release(string inHand) {
		StartCoroutine(CoroutineRelease(inHand));
    }

	public void ReleaseAtMouth(string inHand) {
		StartCoroutine(CoroutineReleaseAtMouth(inHand));
    }

	public IEnumerator CoroutineReleaseAtMouth(string inHand) {
        yield return new WaitForSeconds(0.4f);
        Transform hand = _player.transform;
        hand.SetParent(null);
        _player.state.ChangeState(PlayerStateType.Idle);
        KillPlayer();
	}

	/// <summary>
	/// Plays the bite emote, calls PlayerDeath.Die(true), then pauses all MoreMountains
	/// stopwatches. CoroutineRelease is the method that resumes them.
	/// </summary>
	public void KillPlayer() {
		playSoundGroupContinuous.PlaySound(PoolNames.MasterAudioSound.EmoteYetiBiteHappy.ToString());

		PlayerDeath.Instance.Die(true);

		MoreMountains.Tools.StopWatch.PauseAll();
	}

	public IEnumerator CoroutineRelease(string inHand) {
		// A zero-second wait still yields once, so the release runs a frame after Release is
		// called.
		yield return new WaitForSeconds(0.0f);
		if (inHand == "Right") {
			_player._animator.applyRootMotion = true;
			// The offset is added back to transform.position below, so the nav-mesh query point
			// works out to the player's current position. SamplePosition searches within 5 units
			// on the WalkableClimable area only; if it finds nothing, the position is left as it
			// was.
			Vector3 offset = _player.transform.position - transform.position;
			MoreMountains.Tools.StopWatch.ResumeAll();
			if (NavMesh.SamplePosition(transform.position + offset, out NavMeshHit hit, 5, 1 << NavMesh.GetAreaFromName("WalkableClimable")))
				_player.transform.position = hit.position;
			_player.gameObject.SetActive(true);
			_player.state.ChangeState(PlayerStateType.Climbing);
		} else {
			_player._animator.applyRootMotion = true;
			Vector3 offset = _player.transform.position - transform.position;
			MoreMountains.Tools.StopWatch.ResumeAll();
			if (NavMesh.SamplePosition(transform.position + offset, out NavMeshHit hit, 5, 1 << NavMesh.GetAreaFromName("WalkableClimable")))
				_player.transform.position = hit.position;
			_player.gameObject.SetActive(true);
			_player.state.ChangeState(PlayerStateType.Climbing);
        }
        // The cutscene is parented to the player's mouthTrans without keeping its world position.
        // Its timeline gets this boss as bossBattle before the cutscene is activated.
        CutsceneController cutscene = Instantiate(endCutscene, _player.mouthTrans, false);
        CutsceneTimelineController timelineController = cutscene.timelineController;
        timelineController.bossBattle = this;
        cutscene.gameObject.SetActive(true);
        // Turns off the first child AIActionEat and snaps the yeti's animator to the Idle state.
        AIActionEat aIActionEat = GetComponentInChildren<AIActionEat>();
        aIActionEat.SetActive(false);
        _animator.Play("Idle");
	}

	public void Dead() {
		BehaviourTreeOwner behaviourTreeOwner = gameObject.GetComponentInChildren<BehaviourTreeOwner>();
		IBlackboard blackboard = behaviourTreeOwner.blackboard;
		blackboard.SetVariableValue("Dead", true);
	}
}
