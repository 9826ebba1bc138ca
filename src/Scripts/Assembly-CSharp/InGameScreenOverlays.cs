using UnityEngine;
using TalneRex.UI;
using TalneRex.Manager;
using DG.Tweening;
using UnityEngine.UI;

public class InGameScreenOverlays : UIWindow
{
    [System.Serializable]
    public class FullscreenFade
    {
        public Image image;
        public Tweener _tweener;
        public int curPriority;

        public void FadeAudio(float targetVolume, float targetTime)
        {
         
        }

        public void FadeToOneThenToZeroAlpha(float fadeToOneTime, float waitTime, float fadeToZeroTime,
            bool fadeAudio = false, TweenCallback onFinishFadeToOne = null, TweenCallback onFinishCallback = null)
        {
            
        }

        public void WaitToFadeToZeroAlpha(float waitTime, float fadeTime, bool fadeAudio = false, TweenCallback onFinishCallback = null)
        {
            
        }

        public void FadeToZeroAlpha(float fadeTime, bool startWithCurrentAlpha = false, TweenCallback onFinishCallback = null, bool fadeAudio = false)
        {
        }

        public void FadeToOneAlpha(float fadeTime, bool startWithCurrentAlpha = false, TweenCallback onFinishCallback = null, bool fadeAudio = false)
        {
            
        }

        public void Fading(float amount)
        {
        }

        public float GetAlpha()
        {
            return default(float);
        }

        public void SetAlpha(float alpha, int priority)
        {
            
        }
    }

    public FullscreenFade fullscreenBlack;
    public FullscreenFade fullscreenWhite;
    public FullscreenFade fullscreenLogo;
}
