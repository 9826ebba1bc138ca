/*
 * Tweens either the fur length or the gravity power of a NeoFur asset from startValue to endValue,
 * or back the other way. Forward and Reverse pick a duration and reset the clock. Update then
 * advances that clock with unscaled time, so timeScale does not affect it, and lerps the chosen
 * property. When the end is reached, playback stops and the object is optionally deactivated.
 */
using DG.Tweening;
using TalneRex.Utility;
using NeoFurUnityPlugin;
using UnityEngine;

public class AdjustNeoFurSettings : MonoBehaviour
{
    public bool playForwardOnEnable;
    public NeoFurAsset target;
    public float time;
    [Tooltip("If set to a number other than -1 the time will randomize between time and timeMax")]
    public float timeMax;
    public float startValue;
    public float endValue;
    public bool furLength;
    public bool disableOnFinish;

    public float _curTime;
    public bool _reverse;
    public bool _finished;
    public bool _play;
    public float _time;

    public void OnEnable()
    {
        if (playForwardOnEnable)
            Forward();
    }

    public void Forward()
    {
        _reverse = false;
        _play = true;
        _time = timeMax != -1f ? Random.Range(time, timeMax) : time;
        // A duration of -1 leaves the clock as it is, and Update then does nothing.
        if(_time != -1)
            _curTime = 0f;
    }

    public void Reverse()
    {
        _reverse = true;
        _play = true;
        _time = timeMax != -1f ? Random.Range(time, timeMax) : time;
        if (_time != -1)
            _curTime = 0f;
    }

    public void Update()
    {
        if (!_play || _time == -1f)
            return;
        _curTime += Time.unscaledDeltaTime;

        // Reverse maps the progress from 1 down to 0: with _time 2 and _curTime 0.5, value is 0.25
        // forward and 0.75 in reverse.
        float value = _curTime / _time;
        if (_reverse)
            value = 1f - value;
        value = Mathf.Clamp(value, 0f, 1f);

        if(furLength)
            target.FurLength = Mathf.Lerp(startValue, endValue, value);
        else
        {
            target.gravityPower = Mathf.Lerp(startValue, endValue, value);
        }

        // The clamp makes value land exactly on 0 or 1, so playback stops on the first frame after
        // _curTime passes _time.
        if ((_reverse && value == 0f) || (!_reverse && value == 1f))
        {
            _play = false;
            if(disableOnFinish)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
