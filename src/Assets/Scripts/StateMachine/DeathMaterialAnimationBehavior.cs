/*
 * Drives a character's death look from the state's normalized time. Each update syncs
 * DeathMaterialSequencer's time and maps that time through each configured range to a 0 to 1
 * amount for attached effects, glows, fur and fade-outs. At set times it hides the original
 * renderer or its material and the character's renderers. On exit it resets the materials, runs
 * one more update, forces the hiding steps that have not happened yet and runs Init again.
 * Characters with WarlordStateMachine set are skipped by both update and exit.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using TalneRex.FX;
using TalneRex.Utility;

public partial class DeathMaterialAnimationBehavior : BaseBehavior
{
    /// <summary>
    /// Names an attached effect and the share of the state's time over which it comes in; Init
    /// turns the name into an index.
    /// </summary>
    [System.Serializable]
    public class AttachedEffect
    {
        public string name;

        public int Index
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                return _index;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                _index = value;
            }
        }

        /// <summary>
        /// Stays -1 until Init stores the index DeathMaterialSequencer returns for the name.
        /// </summary>
        public int _index = -1;

        [MinMaxRange(0, 1)]
        [Tooltip("The time is in %. 0.5 means will call when the animation is half way")]
        public MinMaxRange inRange;
        [MinMaxRange(0, 1)]
        [Tooltip("The time is in %. 0.5 means will call when the animation is half way")]
        public MinMaxRange outRange;
    }

    public AttachedEffect[] attachedEffects;

    [MinMaxRange(0, 1)]
    [Tooltip("The time is in %. 0.5 means will call when the animation is half way")]
    public MinMaxRange tattooGlowInRange;
    public float tattooGlowMaxBrightness;

    [MinMaxRange(0, 1)]
    [Tooltip("The time is in %. 0.5 means will call when the animation is half way")]
    public MinMaxRange bodyGlowInRange;
    public float bodyGlowMaxBrightness;

    public float neoFurStartShellCount;
    [MinMaxRange(0, 1)]
    [Tooltip("The time is in %. 0.5 means will call when the animation is half way")]
    public MinMaxRange neoFurFadeOut;

    [MinMaxRange(0, 1)]
    [Tooltip("The time is in %. 0.5 means will call when the animation is half way")]
    public MinMaxRange tattooGlowOutRange;

    [MinMaxRange(0, 1)]
    [Tooltip("The time is in %. 0.5 means will call when the animation is half way")]
    public MinMaxRange bodyGlowOutRange;

    [Tooltip("If this is true the non glow material will be removed at the normalized time below, note: the material can't be put back once removed. So only do this on bosses.")]
    public bool removeNonGlowMaterial;
    [Range(0, 1)]
    [Tooltip("This will be when the renderers other materials beside glow turn off, probably when the glow is at its brightest")]
    public float hideOriginalRendererNormalizedTime;
    [Tooltip("When hiding the character also hide the attached objects. i.e. Pullswitches, GrapplingHook Spots")]
    public bool disableChildRenderers;
    /// <summary>
    /// Set once the original renderer is disabled, so that step runs only once.
    /// </summary>
    public bool _originalHidden;

    [Tooltip("If true when the normalized time is reached the character will disable. Useful for bosses, minions will auto despawn themselves.")]
    public bool disableCharacter;
    [Range(0, 1)]
    public float disableCharacterNormalizedTime;
    /// <summary>
    /// Set once DisableRenderers has run; testMode clears it every update.
    /// </summary>
    public bool _characterHidden;

    [Tooltip("If true will perform the same actions that on state exit will")]
    public bool forceEarlyCleanUp;
    [Range(0, 1)]
    public float earlyCleanUpNormalizedTime;
    public bool _hasCleanedUp;

    public bool testMode;

    public DeathMaterialSequencer _deathMaterialSequencer;

    // Use this for initialization
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void Init(Character inCharacter)
    {
        base.Init(inCharacter);

        _deathMaterialSequencer = _character.GetComponent<DeathMaterialSequencer>();

        foreach(var v in attachedEffects)
        {
            // Called with 0 for each effect; the returned index is what every update then passes
            // back.
            v.Index = _deathMaterialSequencer.AdjustAttachedEffect(v.name, 0);
        }
    }

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
    }

    // OnStateUpdate is called right after Animator.OnAnimatorMove()
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_character.WarlordStateMachine)
            return;

        // The raw time, not wrapped, so on a looping state it goes past 1 and each range below
        // stays at its end value.
        float normalizedTime = stateInfo.normalizedTime;
        _deathMaterialSequencer.TimeSync(normalizedTime);

        // .... sync the materials
        foreach (var v in attachedEffects)
        {
            // Mathf.InverseLerp clamps to 0..1: with inRange 0.2 to 0.6 a time of 0.4 gives 0.5,
            // before 0.2 it gives 0, after 0.6 it gives 1, and a range with equal ends always
            // gives 0.
            _deathMaterialSequencer.AdjustAttachedEffect(v.Index, Mathf.InverseLerp(v.inRange.rangeStart, v.inRange.rangeEnd, normalizedTime));
        }

        // Glow is the range fraction times the maximum, e.g. range 0.1 to 0.5 at time 0.3 with
        // brightness 4 gives 2.
        _deathMaterialSequencer.AdjustTattooGlow(Mathf.InverseLerp(tattooGlowInRange.rangeStart, tattooGlowInRange.rangeEnd, normalizedTime) * tattooGlowMaxBrightness);
        _deathMaterialSequencer.AdjustBodyGlow(Mathf.InverseLerp(bodyGlowInRange.rangeStart, bodyGlowInRange.rangeEnd, normalizedTime) * bodyGlowMaxBrightness);

        _deathMaterialSequencer.AdjustNeoFurShellCount(Mathf.InverseLerp(neoFurFadeOut.rangeStart, neoFurFadeOut.rangeEnd, normalizedTime));

        _deathMaterialSequencer.TattooFadeAway(Mathf.InverseLerp(tattooGlowOutRange.rangeStart, tattooGlowOutRange.rangeEnd, normalizedTime));
        _deathMaterialSequencer.BodyFadeAway(Mathf.InverseLerp(bodyGlowOutRange.rangeStart, bodyGlowOutRange.rangeEnd, normalizedTime));


        if (removeNonGlowMaterial)
        {
            // The removeMaterial flag on _original doubles as the once-only guard for this step.
            if (!_original.removeMaterial && hideOriginalRendererNormalizedTime <= normalizedTime)
            {
                _original.removeMaterial = true;

                if (disableChildRenderers)
                    _character.DisableChildRenderers();
            }
        }
        else if (!_originalHidden && hideOriginalRendererNormalizedTime <= normalizedTime)
        {
            _originalHidden = true;
            _original.renderer.enabled = false;

            if (disableChildRenderers)
                _character.DisableChildRenderers();
        }

        // In testMode this flag is cleared every update, so DisableRenderers repeats each frame
        // once its time is past.
        if(testMode)
        {
            _characterHidden = false;
        }

        if (!_characterHidden && disableCharacter && disableCharacterNormalizedTime <= normalizedTime)
        {
	        _characterHidden = true;

			_character.DisableRenderers();
        }

        if(testMode)
            _hasCleanedUp = false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_character.WarlordStateMachine == false)
        {
                // Materials are reset and then the update runs once with the exit time, so the
                // sequencer holds the values for that final time.
                _deathMaterialSequencer.ResetMaterials();

            OnStateUpdate(animator, stateInfo, layerIndex);

            // These repeat the update's hiding steps without the time checks, so a state left
            // before its thresholds still ends hidden.
            if (removeNonGlowMaterial)
            {
                if (!_original.removeMaterial)
                {
                    _original.removeMaterial = true;

                    if (disableChildRenderers)
                        _character.DisableChildRenderers();
                }
            }
            else if (!_originalHidden)
            {
                _originalHidden = true;
                _original.renderer.enabled = false;

                if (disableChildRenderers)
                    _character.DisableChildRenderers();
            }

            if (!_characterHidden && disableCharacter)
            {
                _characterHidden = true;

				_character.DisableRenderers();
            }

            // Init fetches the sequencer again and calls AdjustAttachedEffect with 0 for each
            // effect, storing the indices anew.
            Init(_character);
        }
    }
}
