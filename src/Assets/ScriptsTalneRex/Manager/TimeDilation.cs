/*
 * Runs the game's slow-motion effect by counting the callers that ask for it and easing Unity's
 * Time.timeScale toward a target each frame. StartTimeScaleDilation and EndTimeScaleDilation
 * register or remove a caller object, adjust a negative holder count, and set the flags that
 * Update reads to ramp time down to the target or back up to 1. While a ramp runs, Update also
 * keeps the fixed physics step in proportion to the time scale and pushes the scale to the audio
 * mixer and vignette controllers. After a grace period, Update pulls the holder count back in line
 * with the registered list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalneRex.Manager
{
    public partial class TimeDilation : AbstractGameManager
    {
        /// <summary>
        /// Set by Init, so Inst is null until Init has run.
        /// </summary>
        public static TimeDilation _inst = null;
        public static TimeDilation Inst{get{return _inst;}}
        public const float speed = 9f;
        public const float defaultScale = 0.3f;
        public bool _slowTime = false;
        public float _targetScale = defaultScale;
        public bool _ending = false;
        public List<System.Object> _objs = new List<System.Object>();
        /// <summary>
        /// Goes down by one for each registered caller, so zero or above means nobody is holding
        /// slow motion.
        /// </summary>
        public int _dilationCount = 0;
        public float _autoCountUp = 0f;

        public override IEnumerator Init()
        {
            _inst = this;
            ML.LoadColor(ML.CATEGORY_TIME, ML.tNAME_TIME_DILATION, ML.tDESCRIPTION_TIME_DILATION, ML.formatter, false, new Color(1f, 1f, 1f, 0f));

            yield return null;
            yield break;
        }

        /// <summary>
        /// Call to start the dilation systems
        /// </summary>
        public void StartTimeScaleDilation(System.Object obj, float scale = defaultScale)
        {
            // A repeat call from the same object does not count twice. Each new caller restarts
            // the one-second grace period before Update resyncs the count.
            if(!_objs.Contains(obj))
            {
                --_dilationCount;
                _autoCountUp = 1f;
                _objs.Add(obj);
            }

            // Example: the count starts at 0, and the first caller makes it -1, which starts the
            // ramp to its scale. A second caller also retargets the scale.
            if(_dilationCount <= 0)
            {
                _ending = false;
                _targetScale = scale;
                _slowTime = true;
            }
        }

        /// <summary>
        /// Call this to change the time scale when already in slow mo
        /// </summary>
        public void ChangeTimeScaleTarget(float scale)
        {
            // If the new scale is above the current time scale, Update's else branch snaps to it
            // in one frame instead of easing there.
            _targetScale = scale;
            _slowTime = true;
            TimeDilationScreenEffectControl.ExtendRain();
        }

        /// <summary>
        /// Call to end dilation
        /// </summary>
        public void EndTimeScaleDilation(System.Object obj)
        {
            if(_objs.Contains(obj))
            {
                ++_dilationCount;
                _objs.Remove(obj);
            }

            // With two holders, the first End only raises the count to -1, so slow motion
            // continues until the last holder leaves.
            if(_dilationCount >= 0)
            {
                _targetScale = 1f;
                _ending = true;
                //this should end faster
                _slowTime = false;
                //play the sound that we are ending a bullet time
                TimeDilationScreenEffectControl.BulletTimeEnded();
            }
        }

        public void ForceEndTimeScaleDilation()
        {
            _targetScale = 1f;
            _ending = true;
            _objs.Clear();
            //this should end faster
            _slowTime = false;
            // Raises only a negative count to zero. A positive count is left as it is.
            while (_dilationCount < 0)
            {
                _dilationCount++;
            }
            //play the sound that we are ending a bullet time
            TimeDilationScreenEffectControl.BulletTimeEnded();
        }

        public bool TimeDilationActive
        {
            // Turns false once the slow ramp reaches its target, even though time stays slowed.
            get{return (_ending || _slowTime);}
        }

        public bool IsObjActive(System.Object obj)
        {
            return _objs.Contains(obj);
        }

        public void OnDisable()
        {
            ForceEndTimeScaleDilation();
        }

        public void Update()
        {
            if(_slowTime)
            {
                if(Time.timeScale > _targetScale)
                {
                    // Uses unscaled time so the ramp speed does not depend on the slowdown.
                    // Example: at 60 fps each step is about 0.15, so going from 1 to 0.3 takes
                    // about five frames.
                    Time.timeScale = Mathf.Max(Time.timeScale - (speed * Time.unscaledDeltaTime), _targetScale);
                    //update the audio mixer to be in line with the time scale
                    if(TimeDilationRenderController.instance != null)
                    {
                        TimeDilationRenderController.instance.audioMixerUpdateFreq = Time.timeScale;
                    }
                    PostProcessController.instance.updateVignette = true;
                }
                else
                {
                    Time.timeScale = _targetScale;
                    PostProcessController.instance.updateVignette = false;
                    _slowTime = false;
                    if(TimeDilationRenderController.instance != null)
                    {
                        TimeDilationRenderController.instance.audioMixerUpdateFreq = Time.timeScale;
                    }
                }

                // Keeps physics steps in proportion to the time scale.
                Time.fixedDeltaTime = Time.timeScale * _time;
            }
            else if(_ending)
            {
                if(Time.timeScale < 1f)
                {
                    Time.timeScale = Mathf.Min(Time.timeScale + (speed * Time.unscaledDeltaTime), 1f);
                    //update the audio mixer to be in line with the time scale
                    if(TimeDilationRenderController.instance != null)
                    {
                        TimeDilationRenderController.instance.audioMixerUpdateFreq = Time.timeScale;
                    }
                    PostProcessController.instance.updateVignette = true;
                }
                else
                {
                    Time.timeScale = 1f;
                    PostProcessController.instance.updateVignette = false;
                    _ending = false;
                    if(TimeDilationRenderController.instance != null)
                    {
                        TimeDilationRenderController.instance.audioMixerUpdateFreq = Time.timeScale;
                    }
                }

                Time.fixedDeltaTime = Time.timeScale * _time;
            }

            if(_autoCountUp > 0f)
            {
                // This uses scaled time, so at a scale of 0.3 the one-second grace lasts about 3.3
                // real seconds.
                _autoCountUp -= Time.deltaTime;
            }
            else
            {
                if(_dilationCount > 0)
                {
                    _dilationCount = -_objs.Count;
                }
                // Raises the count to minus the number of registered objects. If the list is empty
                // and the count reaches zero, the manager registers its own gameObject, which
                // starts slow motion again.
                while(_dilationCount < -_objs.Count)
                {
                    if(++_dilationCount == 0)
                    {
                        StartTimeScaleDilation(gameObject);
                    }
                }
            }
        }
    }
}
