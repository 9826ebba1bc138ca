/*
 * Holds the data for one IK move: a shift curve that maps elapsed time to progress from the start
 * target to the next target, a speed for that clock, and extra weight curves.
 * EffectorAction.Update evaluates these every frame. Each WeightCurve writes either an effector
 * weight or an offset added to the target transform, picked by its Type. The class also carries an
 * optional XYZ position offset set and playback fields that Start and Reset set. The implicit bool
 * conversion lets callers test a reference directly.
 */
using System;
using UnityEngine;
using RootMotion.FinalIK;
using Kit;

[Serializable]
public class EffectorCurve
{
    [Serializable]
    public class WeightCurve
    {
        [Serializable]
        public enum Type
        {
            PositionWeight,                 // IKEffector.positionWeight
            RotationWeight,                 // IKEffector.rotationWeight
            PositionOffsetX,                // offset from the interpolation direction relative to the target rotation X axis
            PositionOffsetY,                // offse from the interpolation direction relative to the target rotation Y axis
            PositionOffsetZ,                // offset from the interpolation direction relative to the target rotation Z axis
            PositionOffsetWorldUpX,         // offset from the interpolation direction relative to the target rotation x axis and world up
            PositionOffsetWorldUp,          // offset from the interpolation direction relative to world up
            PositionOffsetWorldUpZ,         // offset from the interpolation direction relative to the target rotation z axis and world up
            ShiftTargetRotation,            // Separate curve to shift target rotation
            OwnerOffsetX,                   // offset from the interpolation direction relative to the owner(character) rotation X axis
            OwnerOffsetY,                   // offset from the interpolation direction relative to the owner(character) rotation Y axis
            OwnerOffsetZ,                   // offset from the interpolation direction relative to the owner(character) rotation Z axis
        }

        [Tooltip ("What kind of offset type:\r\n    PositionWeight, IKEffector.positionWeight.\r\n    RotationWeight, IKEffector.rotationWeight.\r\n    PositionOffsetX, offset from the interpolation direction relative to the target rotation X axis.\r\n    PositionOffsetY, offse from the interpolation direction relative to the target rotation Y axis.\r\n    PositionOffsetZ, offset from the interpolation direction relative to the target rotation Z axis.\r\n    PositionOffsetWorldUpX, offset from the interpolation direction relative to the target rotation x axis and world up.\r\n    PositionOffsetWorldUp, offset from the interpolation direction relative to world up.\r\n    PositionOffsetWorldUpZ, offset from the interpolation direction relative to the target rotation z axis and world up.\r\n    ShiftTargetRotation, Separate curve to shift target rotation.\r\n    OwnerOffsetX, offset from the interpolation direction relative to the owner(character) rotation X axis.\r\n    OwnerOffsetY, offset from the interpolation direction relative to the owner(character) rotation Y axis.\r\n    OwnerOffsetZ, offset from the interpolation direction relative to the owner(character) rotation Z axis")]
        public Type             m_Type;
        [Tooltip ("The actual curve for this offset")]
        public AnimationCurve   m_Curve;
        /// <summary>
        /// Set by the copy constructor and SetWeight; Apply does not read it.
        /// </summary>
        public float            m_Weight = 1f;

        public AnimationCurve animationCurve { get { return m_Curve; } }

        public WeightCurve() { }

        /// <summary>
        /// A null curve is replaced by an empty one, so later Evaluate and key copies have a curve
        /// to work on.
        /// </summary>
        public WeightCurve(AnimationCurve inCurve, Type inType)
        {
            m_Curve = inCurve ?? new AnimationCurve();
            m_Type = inType;
        }

        // A copy of the source curve (its own keys) at the given weight and value scale.
        public WeightCurve(WeightCurve inSource, float inWeight, float inScale)
        {
            m_Type = inSource.m_Type;
            // Copies the keys array, so scaling below leaves the source curve untouched. Only
            // values scale; times and tangents stay, e.g. a 0.5 key at scale 2 becomes 1.0.
            // Keeping each key's time keeps its index, so MoveKey(i) stays in order.
            m_Curve = new AnimationCurve(inSource.m_Curve.keys);
            for (int i = 0; i < m_Curve.length; ++i)
            {
                Keyframe key = m_Curve[i];
                key.value *= inScale;
                m_Curve.MoveKey(i, key);
            }
            m_Weight = inWeight;
        }

        public static void SetWeight(WeightCurve inCurve, float inWeight)
        {
            inCurve.m_Weight = inWeight;
        }

        // Moves the curve's first key to the value, keeping its time.
        public static void SetValueOnly(WeightCurve inCurve, float inValue)
        {
            // Needs at least one key; the key's time and tangents are kept.
            Keyframe key = inCurve.m_Curve[0];
            key.value = inValue;
            inCurve.m_Curve.MoveKey(0, key);
        }

        /// <summary>
        /// Weight types set the effector weight from the curve, or 0 when inExcludeWeight is set.
        /// The X, Y and Z types add the value along the target's local axes. WorldUp types turn a
        /// local axis by the target's rotation and the Owner types by the owner's, before taking
        /// XZ. Offsets add to the current position, so repeated calls stack unless something else
        /// sets the position between them; EffectorAction.Update does that only while a shift curve
        /// is set. ShiftTargetRotation writes nothing here.
        /// </summary>
        public void Apply (Transform inOwnerForm, IKEffector inEffector, Transform inTargetForm, float inTime, bool inExcludeWeight = false)
        {
            EffectorCurve.WeightCurve  weightCurve = this;

            switch (weightCurve.m_Type)
            {
                case EffectorCurve.WeightCurve.Type.PositionWeight:
                {
                    // inExcludeWeight affects only the two weight types; offsets always apply.
                    inEffector.positionWeight = inExcludeWeight ? 0 : weightCurve.m_Curve.Evaluate(inTime);
                    break;
                }

                case EffectorCurve.WeightCurve.Type.RotationWeight:
                {
                    inEffector.rotationWeight = inExcludeWeight ? 0 : weightCurve.m_Curve.Evaluate(inTime);
                    break;
                }

                case EffectorCurve.WeightCurve.Type.PositionOffsetX:
                {
                    inTargetForm.localPosition = (inTargetForm.localPosition) + new Vector3(weightCurve.m_Curve.Evaluate(inTime), 0, 0);
                    break;
                }

                case EffectorCurve.WeightCurve.Type.PositionOffsetY:
                {
                    inTargetForm.localPosition = (inTargetForm.localPosition) + new Vector3(0, weightCurve.m_Curve.Evaluate(inTime), 0);
                    break;
                }

                case EffectorCurve.WeightCurve.Type.PositionOffsetZ:
                {
                    inTargetForm.localPosition = (inTargetForm.localPosition) + new Vector3(0, 0, weightCurve.m_Curve.Evaluate(inTime));
                    break;
                }

                case EffectorCurve.WeightCurve.Type.PositionOffsetWorldUpX:
                {
                    inTargetForm.position = (inTargetForm.position) + inTargetForm.TransformVectorWithoutScale(new Vector3(weightCurve.m_Curve.Evaluate(inTime), 0, 0)).XZ();
                    break;
                }

                case EffectorCurve.WeightCurve.Type.PositionOffsetWorldUp:
                {
                    // Same path as the X and Z variants, but with the local Y axis turned by the
                    // target rotation before the XZ step.
                    inTargetForm.position = (inTargetForm.position) + inTargetForm.TransformVectorWithoutScale(new Vector3(0, weightCurve.m_Curve.Evaluate(inTime), 0)).XZ();
                    break;
                }

                case EffectorCurve.WeightCurve.Type.PositionOffsetWorldUpZ:
                {
                    inTargetForm.position = (inTargetForm.position) + inTargetForm.TransformVectorWithoutScale(new Vector3(0, 0, weightCurve.m_Curve.Evaluate(inTime))).XZ();
                    break;
                }

                case EffectorCurve.WeightCurve.Type.ShiftTargetRotation:
                {
                    // Not implement, already controlled in the other node
                    break;
                }

                case EffectorCurve.WeightCurve.Type.OwnerOffsetX:
                {
                    inTargetForm.position = (inTargetForm.position) + inOwnerForm.TransformVectorWithoutScale(new Vector3(weightCurve.m_Curve.Evaluate(inTime), 0, 0)).XZ();
                    break;
                }
                case EffectorCurve.WeightCurve.Type.OwnerOffsetY:
                {
                    inTargetForm.position = (inTargetForm.position) + inOwnerForm.TransformVectorWithoutScale(new Vector3(0, weightCurve.m_Curve.Evaluate(inTime), 0)).XZ();
                    break;
                }
                case EffectorCurve.WeightCurve.Type.OwnerOffsetZ:
                {
                    inTargetForm.position = (inTargetForm.position) + inOwnerForm.TransformVectorWithoutScale(new Vector3(0, 0, weightCurve.m_Curve.Evaluate(inTime))).XZ();
                    break;
                }
            }
        }
    }

    [Tooltip ("We use this string ID as identifier")]           
                        public string     m_StringID;

    [Tooltip ("How fast we want to add delta time. Usually match animation state speed")]
                        public float      m_DeltaTimeSpeed;

    [Tooltip ("the animation curve for move target effector from curent place to the next place. The first key need to start at (0, 0) and the last key need to end at (time, 1)")]
                        public AnimationCurve m_ShiftTarget;

    [Tooltip ("The extra curve we want to apply when we move InteractionTarget from curent place to the next place.")]
                        public WeightCurve[] m_ExtraCurve;

    // The position offset curves of one effector, one per axis.
    [Serializable]
    public class PositionOffset
    {
        public WeightCurve x;
        public WeightCurve y;
        public WeightCurve z;
    }

    public FullBodyBipedEffector effector;
    public PositionOffset positionOffset;
    public AnimCurveCollect animCurveCollect;
    public float _time;
    public bool _playing;

    public EffectorCurve() { }

    public EffectorCurve(AnimCurveCollect inCollect, string inID)
    {
        animCurveCollect = inCollect;
        m_StringID = inID;
    }

    /// <summary>
    /// The Y curve uses the world-up type instead of PositionOffsetY, so it goes through the
    /// target's rotated Y axis and the XZ step.
    /// </summary>
    public EffectorCurve(FullBodyBipedEffector inEffector, AnimationCurve inX, AnimationCurve inY, AnimationCurve inZ)
    {
        effector = inEffector;
        positionOffset = new PositionOffset
        {
            x = new WeightCurve(inX, WeightCurve.Type.PositionOffsetX),
            y = new WeightCurve(inY, WeightCurve.Type.PositionOffsetWorldUp),
            z = new WeightCurve(inZ, WeightCurve.Type.PositionOffsetZ)
        };
    }

    /// <summary>
    /// Only resets the playback fields; the curves are left as they are.
    /// </summary>
    public void Init()
    {
        Reset();
    }

    public bool _reverse;

    // Plays the curve from its start, or backward from its end.
    public void Start(bool inReverse = false)
    {
        _time = 0f;
        _playing = true;
        _reverse = inReverse;
    }

    public void Reset()
    {
        _time = 0f;
        _playing = false;
    }

    /// <summary>
    /// Plain reference test: false only for a null curve, whatever it holds.
    /// </summary>
    public static implicit operator bool(EffectorCurve inCurve) { return inCurve != null; }
}
