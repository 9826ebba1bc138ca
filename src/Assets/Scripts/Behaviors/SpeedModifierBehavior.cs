/*
 * Writes a speed multiplier into an animator float parameter for the length of an animator state.
 * Init may find a named curve on a MecanimStateVariables component under the character.
 * OnStateEnter records the parameter's incoming value and may fix one speed for the whole visit,
 * OnStateUpdate works out and writes the speed each frame, and OnStateExit writes the recorded
 * value back. Init has to run before the state callbacks for the named curve to be used.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Animations;

public class SpeedModifierBehavior : BaseBehavior
{
    [Tooltip("The curve we want to use. x is normalized time and y is the speed modifier")]
    public AnimationCurve speedTimeline;

    [Tooltip("We want to use speedTimeline from MecanimStateVariables on game object. So we can change it when the game is running without breaking.")]
    public string curveOnGameObject;

    [Tooltip("The timeline of the speed modifier. The time is in normalized time ALWAYS 0 to 1. If the next transistion state has this behavior, we need to make sure we are using different parameter.")]
    public AnimatorParameter animParameterSpeedModifier;

    public bool useSecondAnimParameterSpeed;

    [Tooltip("Use a second speed modifier to multipler the currently applied modifier, This only works if Multiply Modifier is set to True.")]
    public AnimatorParameter secondAnimParameterSpeedMultiplyModifier;

    [Tooltip("Use this to multiply an already set speed modifier, instead of overriding it.")]
    public bool multiplyModifier;

    [Tooltip("This will override the curve and get the speed from the difficulty csv based on the key.")]
    public string speedBasedOnDifficulty;

    [Tooltip("Use a random speed between the two numbers")]
    public bool useRandomSpeed;

    public Vector2 randomSpeed;

    public float _originalModifier;
    public AnimationCurve _curveOnGameObject;

    public float _difficultySpeed;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);
        // With an empty curve name no component is searched and _curveOnGameObject stays null, so
        // the inspector curve is used.
        MecanimStateVariables variables = string.IsNullOrEmpty(curveOnGameObject) ? null : inCharacter.GetComponentInChildren<MecanimStateVariables>();
        _curveOnGameObject = variables != null ? variables.FindCurve(curveOnGameObject) : null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Recorded before any write so exit can restore it; without multiplyModifier the value
        // restored on exit is 1, not whatever the parameter held.
        _originalModifier = multiplyModifier ? animator.GetFloat(animParameterSpeedModifier.Hash) : 1f;
        // A random speed takes priority over the difficulty key, and either value stays fixed for
        // the whole visit.
        if (useRandomSpeed)
            _difficultySpeed = Random.Range(randomSpeed.x, randomSpeed.y);
        else if (!string.IsNullOrEmpty(speedBasedOnDifficulty))
            _difficultySpeed = TalneRex.KernelHelper.GetKeyFloatValue(speedBasedOnDifficulty);
    }

    // The speed follows the timeline over the state's time, unless a random or difficulty speed overrides it.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // With neither curve set, the speed is 1.
        AnimationCurve timeline = _curveOnGameObject ?? speedTimeline;
        float speed = useRandomSpeed || !string.IsNullOrEmpty(speedBasedOnDifficulty) ? _difficultySpeed
            : timeline != null ? timeline.Evaluate(GetNormalizedTime(animator, stateInfo, layerIndex)) : 1f;

        if (multiplyModifier)
        {
            // Example: curve value 0.5, recorded modifier 2 and second parameter 1.5 give 0.5 × 2
            // × 1.5 = 1.5.
            speed *= _originalModifier;
            if (useSecondAnimParameterSpeed)
                speed *= animator.GetFloat(secondAnimParameterSpeedMultiplyModifier.Hash);
        }

        animator.SetFloat(animParameterSpeedModifier.Hash, speed);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetFloat(animParameterSpeedModifier.Hash, _originalModifier);
    }
}
