/*
 * Drives three full-screen overlay images through FullscreenFade, which tweens an image's alpha
 * and can move the game audio the opposite way. Every fade goes through FadeTo. It kills the
 * running tween, enables the image, jumps to the start alpha and tweens on unscaled time. On
 * completion it clears the tween, resets the priority and hides the image if it ended transparent.
 * SetAlpha sets the alpha at once, gated by priority.
 */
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
        /// <summary>
        /// SetAlpha ignores calls below this value; FadeTo neither checks nor sets it, but its
        /// completion resets it to 0.
        /// </summary>
        public int curPriority;

        // The game's audio follows the fade: it fades out as the screen covers, back to its levels as the screen clears.
        public void FadeAudio(float targetVolume, float targetTime)
        {
            GameMain main = GameMain.Inst;
            if (main == null)
                return;
            // Each volume is the target times the stored level: a target of 1 with a music level
            // of 0.8 restores 0.8, and a target of 0 mutes.
            AudioFadeType fadeType = targetVolume > 0f ? AudioFadeType.In : AudioFadeType.Out;
            main.FadeAudio(AudioType.Music, fadeType, targetVolume * GameMain._musicVolumeLevel, targetTime);
            foreach (AudioType type in AudioManager.SoundTypes)
                main.FadeAudio(type, fadeType, targetVolume * GameMain._sfxVolumeLevel, targetTime);
        }

        public void FadeToOneThenToZeroAlpha(float fadeToOneTime, float waitTime, float fadeToZeroTime,
            bool fadeAudio = false, TweenCallback onFinishFadeToOne = null, TweenCallback onFinishCallback = null)
        {
            FadeToOneAlpha(fadeToOneTime, true, () =>
            {
                onFinishFadeToOne?.Invoke();
                WaitToFadeToZeroAlpha(waitTime, fadeToZeroTime, fadeAudio, onFinishCallback);
            }, fadeAudio);
        }

        public void WaitToFadeToZeroAlpha(float waitTime, float fadeTime, bool fadeAudio = false, TweenCallback onFinishCallback = null)
        {
            FadeToZeroAlpha(fadeTime, true, onFinishCallback, fadeAudio);
            // The delay goes on the tween FadeTo has just created. The audio fade inside
            // FadeToZeroAlpha is not delayed, so the sound starts returning as soon as the wait
            // begins.
            _tweener.SetDelay(waitTime);
        }

        public void FadeToZeroAlpha(float fadeTime, bool startWithCurrentAlpha = false, TweenCallback onFinishCallback = null, bool fadeAudio = false)
        {
            // Without startWithCurrentAlpha the overlay first snaps to opaque before fading out.
            FadeTo(0f, fadeTime, startWithCurrentAlpha ? GetAlpha() : 1f, onFinishCallback);
            if (fadeAudio)
                FadeAudio(1f, fadeTime);
        }

        public void FadeToOneAlpha(float fadeTime, bool startWithCurrentAlpha = false, TweenCallback onFinishCallback = null, bool fadeAudio = false)
        {
            FadeTo(1f, fadeTime, startWithCurrentAlpha ? GetAlpha() : 0f, onFinishCallback);
            if (fadeAudio)
                FadeAudio(0f, fadeTime);
        }

        public void FadeTo(float inAlpha, float inTime, float inFromAlpha, TweenCallback inOnFinish)
        {
            // Kill skips the old tween's OnComplete, so its callback never runs.
            if (_tweener != null)
                _tweener.Kill();
            image.enabled = true;
            Fading(inFromAlpha);
            // SetUpdate(true) uses unscaled time, so fades still run while Time.timeScale is 0.
            _tweener = DOTween.To(GetAlpha, Fading, inAlpha, inTime).SetUpdate(true).OnComplete(() =>
            {
                _tweener = null;
                curPriority = 0;
                image.enabled = inAlpha > 0f;
                inOnFinish?.Invoke();
            });
        }

        public void Fading(float amount)
        {
            Color color = image.color;
            color.a = amount;
            image.color = color;
        }

        public float GetAlpha()
        {
            return image.color.a;
        }

        // Sets the alpha at once unless a fade of a higher priority holds the overlay.
        public void SetAlpha(float alpha, int priority)
        {
            if (priority < curPriority)
                return;
            if (_tweener != null)
                _tweener.Kill();
            _tweener = null;
            curPriority = priority;
            image.enabled = alpha > 0f;
            Fading(alpha);
        }
    }

    public FullscreenFade fullscreenBlack;
    public FullscreenFade fullscreenWhite;
    public FullscreenFade fullscreenLogo;
}
