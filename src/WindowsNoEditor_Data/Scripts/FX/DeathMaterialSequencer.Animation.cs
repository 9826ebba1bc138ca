/*
 * Play copies the animation's ranges into a fresh settings object, picks a director (this
 * component's own one for a preview), builds one godray locus per attached effect and starts from
 * the initial time. Each Update turns the director's time into 0..1 progress and maps it through
 * each range with InverseLerp to drive glow, fur and fades. Past the hide point it hides the
 * original renderers once. At the end it clears the director and raises onComplete; Stop clears
 * the director without raising it.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using TalneRex.Utility;

namespace TalneRex.FX
{
    // Plays a DeathMaterialAnimation: follows its timeline and drives the death materials by its ranges until the end.
    public partial class DeathMaterialSequencer
    {
        // The ranges and settings of the animation that plays, as the sequencer uses them.
        [Serializable]
        public class DeathMaterialMaterials
        {
            public float _neoFurStartShellCount;
            public MinMaxRange _glowInRange;
            public float _glowMaxBrightness;
            public MinMaxRange _bodyGlowInRange;
            public float _bodyGlowMaxBrightness;
            public MinMaxRange _neoFurFadeOut;
            public MinMaxRange _glowOutRange;
            public MinMaxRange _bodyGlowOutRange;
            public bool removeNonGlowMaterial;
            public float hideOriginalRendererNormalizedTime;
            public bool disableChildRenderers;
            /// <summary>
            /// Not copied from the animation: each Play creates a new object, so it starts false
            /// and hiding happens once per play.
            /// </summary>
            public bool _originalHidden;
        }

        [Header("Death Material Animation")]
        public PlayableDirector playableDirector;
        [Tooltip("Spawned in the editor to place an attached effect's godray")]
        public GameObject editorGodray;
        [Tooltip("Holds the variations of the death material")]
        public DeathMaterialVariations serializableObject;
        public DeathMaterialVariations _serializableObjectInstance;

        public event Action onComplete;

        public DeathMaterialAnimation _justDeathMaterialAnimation;
        public Character characterReference;
        public DeathMaterialMaterials _deathMaterialMaterials;
        [Tooltip("1 while the sequence plays on unscaled game time, so time dilation does not slow it")]
        public int unscaledGameTime;
        /// <summary>
        /// Null when idle, which makes Update return at once; both Stop and reaching the end set it
        /// back to null.
        /// </summary>
        public PlayableDirector _playingDirector;

        public void Play(DeathMaterialAnimation inAnimation, Character inCharacter, bool inPreview = false)
        {
            _justDeathMaterialAnimation = inAnimation;
            characterReference = inCharacter;
            _deathMaterialMaterials = new DeathMaterialMaterials
            {
                _neoFurStartShellCount = inAnimation.neoFurStartShellCount,
                _glowInRange = inAnimation.tattooGlowInRange,
                _glowMaxBrightness = inAnimation.tattooGlowMaxBrightness,
                _bodyGlowInRange = inAnimation.bodyGlowInRange,
                _bodyGlowMaxBrightness = inAnimation.bodyGlowMaxBrightness,
                _neoFurFadeOut = inAnimation.neoFurFadeOut,
                _glowOutRange = inAnimation.tattooGlowOutRange,
                _bodyGlowOutRange = inAnimation.bodyGlowOutRange,
                removeNonGlowMaterial = inAnimation.removeNonGlowMaterial,
                hideOriginalRendererNormalizedTime = inAnimation.hideOriginalRendererNormalizedTime,
                disableChildRenderers = inAnimation.disableChildRenderers
            };

            // A preview runs on this component's director, otherwise on the animation's own; the
            // chosen director's duration also scales the godray fades below.
            _playingDirector = inPreview ? playableDirector : inAnimation.playableDirector;
            unscaledGameTime = _playingDirector.timeUpdateMode == DirectorUpdateMode.UnscaledGameTime ? 1 : 0;

            // One godray per attached effect of the animation, shown over its in range.
            GlowEffect.DeathGodRayLocus[] godrays = new GlowEffect.DeathGodRayLocus[inAnimation.attachedEffects.Length];
            for (int i = 0; i < godrays.Length; i++)
            {
                DeathMaterialAnimation.AttachedEffect attachedEffect = inAnimation.attachedEffects[i];
                godrays[i] = new GlowEffect.DeathGodRayLocus();
                godrays[i].name = attachedEffect.name;
                godrays[i].transform.parentName = inCharacter != null ? inCharacter.name : name;
                godrays[i].startTime = attachedEffect.inRange.rangeStart;
                godrays[i].endTime = attachedEffect.inRange.rangeEnd;
                // The fade durations turn normalized ranges into seconds: a range of 0.2..0.5 on a
                // 10 s timeline gives 3 s.
                godrays[i].idleFadeIn.duration = (attachedEffect.inRange.rangeEnd - attachedEffect.inRange.rangeStart) * _playingDirector.duration;
                godrays[i].idleFadeOut.duration = (attachedEffect.outRange.rangeEnd - attachedEffect.outRange.rangeStart) * _playingDirector.duration;
            }
            // Replaces whatever godray array the glow effect held, with an empty one when the
            // animation has no attached effects.
            GlowEffect.s_Instance.targetedDeathGodrays = godrays;

            _playingDirector.time = _playingDirector.initialTime;
            _playingDirector.Play();
        }

        public void Stop()
        {
            if (_playingDirector != null)
            {
                _playingDirector.Stop();
                _playingDirector = null;
            }
        }

        public void Update()
        {
            if (_playingDirector == null)
                return;

            double duration = _playingDirector.duration;
            // A zero-length timeline counts as finished (1), which avoids a division by zero and
            // ends the play on the first Update.
            float normalizedTime = duration > 0.0 ? Mathf.Clamp01((float)(_playingDirector.time / duration)) : 1.0f;
            DeathMaterialMaterials materials = _deathMaterialMaterials;

            TimeSync(normalizedTime);
            // InverseLerp clamps: with an in range of 0.2..0.6 and progress 0.4, the glow is 0.5
            // times its maximum brightness; below 0.2 it is 0, above 0.6 it is the full maximum.
            AdjustTattooGlow(Mathf.InverseLerp(materials._glowInRange.rangeStart, materials._glowInRange.rangeEnd, normalizedTime) * materials._glowMaxBrightness);
            AdjustBodyGlow(Mathf.InverseLerp(materials._bodyGlowInRange.rangeStart, materials._bodyGlowInRange.rangeEnd, normalizedTime) * materials._bodyGlowMaxBrightness);
            AdjustNeoFurShellCount(Mathf.InverseLerp(materials._neoFurFadeOut.rangeStart, materials._neoFurFadeOut.rangeEnd, normalizedTime));
            TattooFadeAway(Mathf.InverseLerp(materials._glowOutRange.rangeStart, materials._glowOutRange.rangeEnd, normalizedTime));
            BodyFadeAway(Mathf.InverseLerp(materials._bodyGlowOutRange.rangeStart, materials._bodyGlowOutRange.rangeEnd, normalizedTime));

            // The flag makes this block run once per play, on the first frame whose progress
            // reaches the hide time; a hide time of 0 hides on the first Update.
            if (!materials._originalHidden && materials.hideOriginalRendererNormalizedTime <= normalizedTime)
            {
                materials._originalHidden = true;

                // Either only the non-glow materials are hidden, or every renderer in _renderers
                // is switched off, skipping entries that are missing or destroyed.
                if (materials.removeNonGlowMaterial)
                    HideNonGlowMaterials();
                else
                    for (int i = 0; i < _renderers.Count; ++i)
                        if (_renderers[i])
                            _renderers[i].enabled = false;

                // The character's child renderers are disabled only when the animation asks for it
                // and a character was given.
                if (materials.disableChildRenderers && characterReference != null)
                    characterReference.DisableChildRenderers();
            }

            if (normalizedTime >= 1.0f)
            {
                // Cleared before onComplete is invoked, so a handler that calls Play again starts
                // a new play that this frame's ending does not cancel.
                _playingDirector = null;
                if (onComplete != null)
                    onComplete();
            }
        }
    }
}
