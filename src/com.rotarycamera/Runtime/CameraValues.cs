/*
 * Holds serializable camera settings that each keep a default value and a target value, with a
 * float variant that also tracks a smoothed current value and additive offsets per controller. For
 * CameraValueFloat, Set writes the target, Transition moves the current toward a supplied value on
 * each call using the chosen curve, and SetHard sets both at once. Offsets live in two
 * dictionaries keyed by ThirdPersonCameraController: SetDelta records a goal, TransitionDeltas
 * eases the live offsets toward it, and the WithDelta getters add the sum of live offsets to their
 * base value. The bool, Transform and LayerMask variants have no smoothing or offsets, and their
 * SetDefault copies the default into the target.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TalneRex;
using UnityEngine;

namespace TPCamera
{
    /// <summary>
    /// Manages delta changes to values in multiple instances of ThirdPersonCameraController.
    /// </summary>
    [Serializable]
    public class CameraValueFloat
    {
        /// <summary>
        /// Separate base value written through SetScaleable; marked NonSerialized, so it is not
        /// saved with the other fields and starts at 0 after loading.
        /// </summary>
        [NonSerialized, HideInInspector]
        public float _scaleable;
        public CameraTransitionCurveType transitionCurveType = CameraTransitionCurveType.Linear_0;

        public float _defaultValue;
        public float _target;
        public float _current;
        /// <summary>
        /// Live offset per controller; GetTotalDetaValue sums all of these, so every controller's
        /// offset shifts the shared WithDelta values.
        /// </summary>
        public Dictionary<ThirdPersonCameraController, float> deltas = new Dictionary<ThirdPersonCameraController, float>();
        /// <summary>
        /// Goal offset per controller; TransitionDeltas eases the matching entry in deltas toward
        /// it.
        /// </summary>
        public Dictionary<ThirdPersonCameraController, float> deltaTargets = new Dictionary<ThirdPersonCameraController, float>();

        public float SetScaleable
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set { _scaleable = value; }
        }

        public float ScaleableWithDelta
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _scaleable + GetTotalDetaValue(); }
        }

        public float Scaleable
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _scaleable; }
        }

        public float DefaultWithDelta
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _defaultValue + GetTotalDetaValue(); }
        }

        public float Default
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _defaultValue; }
        }

        public float TargetWithDelta
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _target + GetTotalDetaValue(); }
        }

        public float Target
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _target; }
        }

        public float CurrentWithDelta
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _current + GetTotalDetaValue(); }
        }

        public float Current
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return _current; }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetCurrent(float value, int id)
        {
            _current = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public float GetTotalDetaValue()
        {
            // With no controllers registered the sum is 0, so each WithDelta getter returns its
            // plain base value.
            float total = 0;
            foreach (var delta in deltas)
            {
                total += delta.Value;
            }
            return total;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Set(float value, int id)
        {
            _target = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetHard(float value, int id)
        {
            // Unlike Set, this also writes _current, so the value jumps at once instead of waiting
            // for Transition calls.
            _target = value;
            _current = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetDeltaBase(float value, ThirdPersonCameraController tpcc, bool hard)
        {
            if (hard == true)
            {
                // Hard change: the live and goal offsets both take the value, so the total shifts
                // immediately.
                deltas[tpcc] = value;
                deltaTargets[tpcc] = value;
            }
            else
            {
                // Soft change: the live offset restarts from the previous goal, or 0 for a new
                // controller, and then eases toward the new goal. For example, SetDelta(1)
                // followed by SetDelta(3) leaves deltas at 1 and deltaTargets at 3 until
                // TransitionDeltas runs.
                float previous;
                deltas[tpcc] = deltaTargets.TryGetValue(tpcc, out previous) ? previous : 0f;
                deltaTargets[tpcc] = value;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetDelta(float value, ThirdPersonCameraController tpcc)
        {
            SetDeltaBase(value, tpcc, false);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetDeltaHard(float value, ThirdPersonCameraController tpcc)
        {
            SetDeltaBase(value, tpcc, true);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void RemoveDelta(ThirdPersonCameraController tpcc)
        {
            // Both entries are zeroed rather than removed, so the controller adds nothing to the
            // total but keeps its keys in both dictionaries.
            deltas[tpcc] = 0;
            deltaTargets[tpcc] = 0;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetNewDefault(float value, int id)
        {
            _defaultValue = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetDefault(int id)
        {
            // Only the target returns to the default and _current is left as it is, unlike
            // SetDefaultHard.
            Set(_defaultValue, id);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetDefaultHard(int id)
        {
            SetHard(_defaultValue, id);
        }

        public CameraTransitionCurveType TransitionCurveType
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                return transitionCurveType;
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                transitionCurveType = value;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void TransitionDeltas(float speed, float deltaTime)
        {
            // t is the fraction of the gap covered in this step. Mathf.Lerp clamps it to 0..1, so
            // a speed times deltaTime of 1 or more snaps each offset to its goal.
            float t = deltaTime * speed;

            foreach (var kvp in deltaTargets)
            {
                // Only deltas is written while deltaTargets is being enumerated, so the loop's
                // enumerator stays valid. Reading deltas[kvp.Key] relies on each goal key also
                // existing in deltas, which SetDeltaBase and RemoveDelta maintain by writing both.
                deltas[kvp.Key] = Mathf.Lerp(deltas[kvp.Key], deltaTargets[kvp.Key], t);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Transition(float to, float speed, float deltaTime)
        {
            float t = deltaTime * speed;

            // There is no default case, so a curve type not listed here leaves _current unchanged.
            switch (transitionCurveType)
            {
                case CameraTransitionCurveType.Linear_0:
                    // For example, _current 2, to 10, speed 5 and deltaTime 0.02 give t 0.1 and a
                    // new _current of 2.8. Each call shrinks the remaining gap by the same
                    // fraction.
                    _current = Mathf.Lerp(_current, to, t);
                    break;

                // The two OyEasing cases differ only in the last argument they pass to
                // OyEasing.ToFloat.
                case CameraTransitionCurveType.OyEasing_1:
                    _current = OyEasing.ToFloat(_current, to, t, true);
                    break;

                case CameraTransitionCurveType.OyEasingNoOver_10:
                    _current = OyEasing.ToFloat(_current, to, t, false);
                    break;
            }
        }
    }

    /// <summary>
    /// Boolean setting with no smoothing: Get returns the target, and SetDefault copies
    /// defaultValue into it.
    /// </summary>
    [Serializable]
    public class CameraValueBool
    {
        public bool defaultValue;
        public bool target;

        public bool Get
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return target; }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Set(bool value, int id)
        {
            target = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetNewDefault(bool value, int id)
        {
            defaultValue = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetDefault(int id)
        {
            Set(defaultValue, id);
        }
    }

    /// <summary>
    /// Transform setting that follows the same copy pattern between default and target as
    /// CameraValueBool.
    /// </summary>
    [Serializable]
    public class CameraValueTransform
    {
        public Transform defaultValue;
        public Transform target;
        public bool requireRenderer;

        public Transform Default
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return defaultValue; }
        }

        public Transform Get
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return target; }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Set(Transform value, int id)
        {
            target = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetNewDefault(Transform value, int id)
        {
            defaultValue = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetDefault(int id)
        {
            Set(defaultValue, id);
        }
    }

    /// <summary>
    /// LayerMask setting that follows the same pattern. LayerMask is a struct, so Set and
    /// SetDefault store a copy of the mask.
    /// </summary>
    [Serializable]
    public class CameraValueMask
    {
        public LayerMask defaultValue;
        public LayerMask target;

        public LayerMask Get
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return target; }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Set(LayerMask value, int id)
        {
            target = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetNewDefault(LayerMask value, int id)
        {
            defaultValue = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetDefault(int id)
        {
            Set(defaultValue, id);
        }
    }
}
