/*
 * Drives indicator graphics from how much a stat changes between calls to ChangeValue. Each call
 * takes the difference from the previous value and may average it through a ring buffer sized in
 * Awake. It then records debug extremes and lets every GraphicWithThreshold fade in or out against
 * that delta.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using  DG.Tweening;

namespace TalneRex.UI
{
    public class RateOfChangeUI : MonoBehaviour
    {
        [Serializable]
        public class GraphicWithThreshold
        {
            public Graphic graphic;
            public float threshold;
            public bool greaterThan;
            
            public float fadeInTime;
            public float fadeOutTime;
            public Ease fadeEase;

            public Color onColor;
            public Color offColor;

            /// <summary>
            /// Lights when the delta is at or above threshold with greaterThan false, or at or
            /// below it with greaterThan true. A lit graphic takes inMinColor for a negative delta
            /// and inMaxColor otherwise; an unlit one fades to clear. Example: with threshold 2,
            /// greaterThan false and a delta of 3, it fades to inMaxColor over fadeInTime.
            /// </summary>
            public void CheckThreshold(float inDelta, float inMin, float inMax, Color inMinColor, Color inMaxColor)
            {
                bool _isTrue = (!greaterThan && inDelta >= threshold) || 
                               (greaterThan && inDelta <= threshold);

                graphic.DOColor(_isTrue ? 
                    (inDelta < 0 ? inMinColor: inMaxColor) : Color.clear, 
                    (_isTrue ? fadeInTime : fadeOutTime)).SetEase(fadeEase);
                
            }
        }

        public string statName;
        public bool storeDebugLowestAndHighestDelta;
        public bool printDebugDelta;
        public float debugLowestDelta;
        public float debugHighestDelta;

        public GraphicWithThreshold[] graphicsWithThresholds;

        public float fullValueGreaterThanThreshold;
        public float fullValueLessThanThreshold;
        public Color fullValueGreaterThanColor;
        public Color fullValueLessThanColor;

        public float _previousValue;

        [InspectorButton("Rebuild Smooth Frames", "Awake", 200f, false)]
        public bool smoothValue;
        [Range(2, 100)]
        public int smoothFrames;
        public float[] _smoothDelta;
        public int _currentFrame;

        public void Awake()
        {
            _smoothDelta = new float[smoothFrames];
            _currentFrame = 0;
        }

        /// <summary>
        /// Stores every delta but returns an average only on the call that fills the last slot.
        /// With smoothFrames 4, calls one to three return the raw delta; call four returns the mean
        /// of all four, then the index wraps to 0. Awake sizes the buffer, so smoothFrames must not
        /// grow past it unless Awake runs again.
        /// </summary>
        public float GetSmoothedDelta(float delta)
        {
            if (!smoothValue) 
                return delta;
            
            _smoothDelta[_currentFrame] = delta;

            if (_currentFrame >= smoothFrames - 1)
            {
                delta = 0f;
                for (int _i = 0; _i < smoothFrames; _i ++)
                {
                    delta += _smoothDelta[_i];
                }
                delta /= smoothFrames;
            }

            _currentFrame = (_currentFrame + 1) % smoothFrames;
            return delta;
        }

        public void ChangeValue(float inValue)
        {
            // The delta is measured against the last value passed in, so the first call compares
            // with the field's starting value, which is zero unless set.
            float _delta = GetSmoothedDelta(inValue- _previousValue);
            _previousValue = inValue;

            // These extremes only ever widen from their starting values.
            if (storeDebugLowestAndHighestDelta)
            {
                if (_delta < debugLowestDelta)
                    debugLowestDelta = _delta;

                if (_delta > debugHighestDelta)
                    debugHighestDelta = _delta;
            }

            if (printDebugDelta)
                Debug.Log($"{name} Deleta: {_delta}");
            
            for (int _i = 0; _i < graphicsWithThresholds.Length; _i++)
            {
                graphicsWithThresholds[_i].CheckThreshold(_delta, fullValueLessThanThreshold, fullValueGreaterThanThreshold,  fullValueLessThanColor, fullValueGreaterThanColor);
            }
        }
    }
}
