/*
 * Starts a boss encounter the first time an object on layer 11 or 22 enters this trigger. On entry
 * it locks the level trigger and player input, then either plays an intro animation or relies on a
 * timed camera lock-on. Update then starts each follow-up coroutine at most once: a time slowdown,
 * a delayed lock-on and a delayed boss start. Update also times how long the slowdown lasts and
 * tweens time back to normal speed. WaitForBossInit decides whether the boss has arrived, starts
 * it, and then disables this component.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using Animancer;
using InControl;
using NodeCanvas.Framework;
using TPCamera;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BossInitialTrigger : MonoBehaviour
{
	public string initAnimTrigger;
	public string bossSceneReference;

	public Animator _animator;
	public float slowDownTimeDelay;
    public float lockOnDelay;
	public float bossInitDelay;
	
	public bool slowTime;
	public float slowTimeTotalTime;

	public bool useTimedLockOn;
    public ThirdPersonCameraController timedLockOnCamera;

    public bool        _triggerEntered;
	public bool        _slowTimetriggered;
	public float       _slowTimeTimer;
	private bool       _lockOnStarted;
	private bool       _bossInitStarted;
	
	#region Trigger function
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    
    public void OnTriggerEnter(Collider col)
    {
        // _triggerEntered makes this fire once. It is also the gate that lets Update start the
        // coroutines.
        if ((col.gameObject.layer == 11 || col.gameObject.layer == 22) && _triggerEntered == false)
        {
            WorldEnableTrigger.Inst.unlockLevelTrigger = false;

            _triggerEntered = true;

            WorldGlobal.FindGlobalStatic<LockOnController>().ToggleInputLock(true);

            //If the boss start animation exist, play it and disable the bosstrigger
            if (useTimedLockOn)
            {
	            gameObject.SetActive(true);
            }
            else if (string.IsNullOrEmpty(initAnimTrigger) == false)
            {
                // Searches for the animator in this order: on the parents (which includes this
                // object), on this object, and finally the player skin's bossInit animator.
                if (_animator == null)
                    _animator = gameObject.GetComponentInParent<Animator>();

                if (_animator == null)
                    _animator = gameObject.GetComponent<Animator>();

                if (_animator == null)
                    _animator = Player.Instance.playerSkin.bossInit;
				
                AnimancerWrapper aw = _animator.GetComponent<AnimancerWrapper>();
                if (aw != null)
                {
                    aw.CrossFade(initAnimTrigger);
                    // With Animancer, the trigger object deactivates itself when the intro action
                    // ends. A plain Animator only gets a 0.5 s crossfade.
                    aw.CurrentAction_OnEnd = delegate { gameObject.SetActive(false); };
                }
                else
                {
                    _animator.CrossFade(initAnimTrigger, 0.5f);
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator WaitForSlowTime()
    {
        yield return new WaitForSeconds(slowDownTimeDelay);

        _slowTimetriggered = true;
        // Tweens the time ratio from 1 to 0.05 over 0.8 s. The restore tween in Update mirrors
        // this.
        LeanTween.value(1f, 0.05f, 0.8f).setOnUpdate(delegate(float f) { ChaoticSpaceTime.Inst.SetRatioTarget(f); }).setEase(LeanTweenType.easeOutQuad);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator WaitForLockOn()
    {
        yield return new WaitForSeconds(lockOnDelay);

        // Writes the lock-on target into the player's blackboard before applying the camera
        // controller, so the controller finds the target already set.
        Player.Instance.Blackboard.SetVariableValue(timedLockOnCamera.lockOnTargetBlackboardValue, timedLockOnCamera.lockOnTargetInit);
        ThirdPersonCamera.ApplyController(timedLockOnCamera);
        WorldGlobal.FindGlobalStatic<LockOnController>().LockOn(null);

        yield return new WaitForSeconds(0.5f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator WaitForBossInit()
    {
        yield return new WaitForSeconds(bossInitDelay);

        if (string.IsNullOrEmpty(initAnimTrigger) == false || useTimedLockOn)
        {
            bool bossArrive = false;
            // The encounter counts as the full level when the active scene is named "Level
            // Design_Area" followed by the boss world number.
            bool fullPlayer = SceneManager.GetActiveScene().name == string.Format("Level Design_Area {0}", StageManager.bossWorld);

            // Outside the full level, the boss has arrived only if BlockMain exists and either no
            // boss reference is set or that reference is not found among the global static refs.
            if (fullPlayer == false)
            {
                if (BlockMain.Inst != null)
                {
                    if (string.IsNullOrEmpty(bossSceneReference) == false)
                    {
                        if (BlockMain.Inst.globalStaticRef.Find(bossSceneReference) == null)
                            bossArrive = true;
                    }
                    else
                        bossArrive = true;
                }
            }
            else
                bossArrive = true;

            if (bossArrive)
            {
                if (useTimedLockOn)
                {
	                if(timedLockOnCamera.unitLockOn)
		                timedLockOnCamera.unitLockOn.init = true;
                }
                else
	                WorldGlobal.stateMachine.TriggerTransition(WorldGlobal.bossGlobal.unit, "BossInit");

                // The level trigger is unlocked only in the full level. Input unlocks 1 s later,
                // and only when an intro animation was used.
                WorldEnableTrigger.Inst.unlockLevelTrigger = fullPlayer;

                if (string.IsNullOrEmpty(initAnimTrigger) == false)
                {
                    LeanTween.delayedCall(1f, delegate { WorldGlobal.FindGlobalStatic<LockOnController>().ToggleInputLock(false); });
                }

                WorldEnableTrigger.Inst.lerpContinuityPerGround = 1f;
            }

            if (string.IsNullOrEmpty(initAnimTrigger) == false)
                _animator.enabled = false;
            // Disabling the component runs OnDisable, which clears the started flags. Update no
            // longer runs, though, so nothing restarts until the component is re-enabled.
            enabled = false;
        }
    }
    #endregion
    
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnDisable()
	{
		Debug.Log("Bosstrigger Off");
		_animator = null;
		// coroutines die with the object: let the next Update start them again
		_lockOnStarted = false;
		_bossInitStarted = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Update()
	{
		if (_triggerEntered)
		{
			if (slowTime && _slowTimetriggered == false)
			{
				_slowTimetriggered = true;
				StartCoroutine(WaitForSlowTime());
			}

			// Resolves the lock-on unit from its reference on first need. If it is still missing,
			// the method returns before the lock-on and boss-start coroutines, so it tries again
			// every frame.
			if (useTimedLockOn && timedLockOnCamera && !timedLockOnCamera.unitLockOn)
			{
				timedLockOnCamera.unitLockOn = WorldGlobal.FindTransform(timedLockOnCamera.lockOnReference, true).GetComponent<UnitLockOn>();
				if (!timedLockOnCamera.unitLockOn)
				{
					Debug.LogFormat("Failed to find '{0}'", timedLockOnCamera.lockOnReference);
					return;
				}
			}
			
			// A lock-on delay of 0.1 s or less never starts the lock-on coroutine.
			if (lockOnDelay > 0.1f && _lockOnStarted == false)
			{
				_lockOnStarted = true;
				StartCoroutine(WaitForLockOn());
			}

			if (slowTime)
			{
				// This timer runs from trigger entry, not from the moment time slows. For example,
				// with a delay of 1 and a total of 3, time slows at 1 s and starts returning at 3
				// s. Clearing slowTime makes the restore run once.
				_slowTimeTimer += Time.deltaTime;

				if (_slowTimeTimer >= slowTimeTotalTime)
				{
					LeanTween.value(0.05f, 1f, 0.8f).setOnUpdate(delegate(float f) { ChaoticSpaceTime.Inst.SetRatioTarget(f); }).setEase(LeanTweenType.easeOutQuad);
					slowTime = false;
				}
			}
			
			// Starts the boss-start coroutine only once per enable, and after any lock-on unit
			// lookup has succeeded.
			if (_bossInitStarted == false)
			{
				_bossInitStarted = true;
				StartCoroutine(WaitForBossInit());
			}
		}
	}
}
