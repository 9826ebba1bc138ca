/*
 * Fades the alpha of a UI Image between a start and an end value with DOTween and keeps the
 * color's RGB as it was when the fade began. ToStart and ToEnd pick the direction and the
 * duration. A fade already running the same way is left alone unless inForce is set. Otherwise
 * InitTween kills any earlier tween, stores the direction and duration in _forward and _duration,
 * and then either sets the color at once or starts a new tween.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace TalneRex.Utility
{
    [System.Serializable]
    public class AutoTweenImage
    {
        public UnityEngine.UI.Image image;
        [Tooltip("The start alpha value")]
        public float start;
        [Tooltip("The end alpha value. But if both start and end value are 0, then we will not use this at all.")]
        public float end;
        [Tooltip("How many seconds we want to lerp from start to end? 0 means we will change the value right away.")]
        public float toEndDuration;
        [Tooltip("How many seconds we want to lerp from end to start? 0 means we will change the value right away.")]
        public float toStartDuration;
        [Tooltip("What kind of curve we want to use to lerp the value")]
        public Ease ease;

        public TweenerCore<Color, Color, DG.Tweening.Plugins.Options.ColorOptions> _tweener;
        public float _duration;
        public bool _forward;

        #region Set/Get

        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DestroyTween()
        {
            if (_tweener != null)
                _tweener.Kill();
            _tweener = null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ToStart(float inOverrideDuration = -1, bool inForce = false)
        {
            if (start == 0 && end == 0)
                return;
            // A fade already heading to start is left to finish, so repeated calls don't restart
            // it; a fade toward end does not block and is replaced.
            if (!inForce && !_forward && _tweener != null && _tweener.IsActive())
                return;
            // A negative override falls back to toStartDuration, so the default -1 uses the field
            // and 0 snaps at once.
            InitTween(false, inOverrideDuration >= 0 ? inOverrideDuration : toStartDuration);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ToEnd(float inOverrideDuration = -1, bool inForce = false)
        {
            if (start == 0 && end == 0)
                return;
            if (!inForce && _forward && _tweener != null && _tweener.IsActive())
                return;
            InitTween(true, inOverrideDuration >= 0 ? inOverrideDuration : toEndDuration);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitTween(bool inToEnd, float inDuration)
        {
            DestroyTween();
            _forward = inToEnd;
            _duration = inDuration;
            // RGB is copied from the current color, so the tween moves alpha only.
            Color target = image.color;
            target.a = inToEnd ? end : start;
            // An instant change leaves _tweener null, so the next ToStart or ToEnd is never
            // blocked by the IsActive check.
            if (inDuration <= 0)
            {
                image.color = target;
                return;
            }
            _tweener = DOTween.To(() => image.color, c => image.color = c, target, inDuration);
            _tweener.SetEase(ease);
        }
        #endregion
    }
}
