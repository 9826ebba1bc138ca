// Stand-in for Animancer: the wrapper component through which the game plays its animator's states and hears when one ends.
using System;
using UnityEngine;

namespace Animancer
{
    public class AnimancerWrapper : MonoBehaviour
    {
        public float fadeDuration = 0.25f;
        public Action CurrentAction_OnEnd;
        string current;

        public void CrossFade(string stateName)
        {
            var animator = GetComponent<Animator>();
            if (animator == null) return;
            animator.CrossFade(stateName, fadeDuration);
            current = stateName;
        }

        // Once the state that was last cross-faded to has played through, its end callback runs once.
        void Update()
        {
            var animator = GetComponent<Animator>();
            if (current == null || animator == null) return;
            var info = animator.GetCurrentAnimatorStateInfo(0);
            if (!info.IsName(current) || info.normalizedTime < 1f) return;
            current = null;
            var onEnd = CurrentAction_OnEnd;
            CurrentAction_OnEnd = null;
            onEnd?.Invoke();
        }
    }
}
