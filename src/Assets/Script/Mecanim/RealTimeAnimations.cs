/*
 * Drives legacy Animation states from fixed-step time instead of letting them advance on their
 * own. Play records a start time that accounts for the state's current time. While IsPlaying is
 * set, each fixed-update event forces every state's time to fixedTime minus that start. Enabling
 * subscribes and sets IsPlaying, disabling unsubscribes, and Stop only clears IsPlaying.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using AwesomeTechnologies;
using TalneRex;
using UnityEngine.SceneManagement;
using TalneRex.Data;
using TalneRex.Streaming;
using InControl;
using UnityEngine.AI;

public class RealTimeAnimations : MonoBehaviour {

    #region variables

    #region mecanim
    //	whether the animation is playing or not
    public bool IsPlaying;

    //	if it is playing, what is the time for it began
    public float startTime;

    //	if it is playing, what is the name of the animation
    public string animationPlaying;
    #endregion

    #region internal
    public Animation _cacheAnimation;
    #endregion

    #endregion

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake() {
        _cacheAnimation = GetComponent<Animation>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable () {
        EngineCalls.OnFixedUpdateEvent += OnFixedUpdate;
        IsPlaying = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable () {
        EngineCalls.OnFixedUpdateEvent -= OnFixedUpdate;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnFixedUpdate () {
		if (IsPlaying) {
			foreach (AnimationState state in _cacheAnimation) {
				state.time = Time.fixedTime - startTime;
			}
		}
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Play (string animationName) {
        animationPlaying = animationName;
        // Subtracting the state's current time resumes it in place: a state at 0.5 s played at
        // fixedTime 10 gets startTime 9.5.
        startTime = Time.fixedTime - _cacheAnimation[animationName].time;
        _cacheAnimation.Play(animationName, PlayMode.StopSameLayer);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Stop () {
        IsPlaying = false;
    }

}
