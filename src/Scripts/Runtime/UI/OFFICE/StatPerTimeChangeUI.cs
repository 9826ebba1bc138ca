/*
 * Animates two images that react to a tracked value: a rise drives gainImage and a fall drives
 * burnImage. Each image gets a fill from the value's share of maxValue, plus an alpha and a z
 * rotation scaled by a smoothed delta. ChangeValue is the entry point; it diffs against
 * _previousValue and relies on the ring buffers that Awake allocates.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatPerTimeChangeUI : MonoBehaviour
{
    public bool higherIsGain;
    public Image burnImage;
    public Image gainImage;
    public float overTime;
    public float maxValue;
    [Range(0f, 1f)]
    public float maxAlpha;
    public bool doGain;
    public bool doBurn;
    [Range(0f, 1f)]
    public float minDelta;
    [Range(0f, 1f)]
    public float maxDelta;
    [Range(2, 100)]
    public int smoothFrames;
    [Range(0f, 1f)]
    public float offset;
    public bool radial;

    public float[] _smoothDeltaGain;
    public int _currentFrameGain;
    public float[] _smoothDeltaBurn;
    public int _currentFrameBurn;
    public float _previousValue;

    public void Awake()
    {
        _smoothDeltaGain = new float[smoothFrames];
        _smoothDeltaBurn = new float[smoothFrames];
    }

    public void ChangeValue(float inValue)
    {
        // _previousValue is updated even when neither branch runs, so a disabled direction doesn't
        // build up a delta.
        float delta = inValue - _previousValue;
        if(delta > 0f && doGain)
        {
            Gain(delta, 1f);
            // The fill is the value's fraction of maxValue: for example, 30 of 120 gives 0.25, or
            // 0.75 when a lower value counts as gain.
            if (higherIsGain)
                gainImage.fillAmount = inValue / maxValue;
            else
                gainImage.fillAmount = 1f - (inValue / maxValue);
        }
        else if(delta < 0f && doBurn)
        {
            Burn(delta, overTime);
            if (higherIsGain)
                burnImage.fillAmount = inValue / maxValue;
            else
                burnImage.fillAmount = 1f - (inValue / maxValue);
        }
        _previousValue = inValue;
    }

    public float GetSmoothedDelta(float delta, float[] smoothArray, bool gain)
    {
        int frameToUse = gain ? _currentFrameGain : _currentFrameBurn;
        // Writes the new sample into the ring buffer and averages all slots over smoothFrames:
        // with 4 frames and samples 2, 0, 0, 0, the result is 0.5.
        smoothArray[frameToUse] = delta;
        delta = 0f;
        for (int i = 0; i < smoothArray.Length; ++i)
            delta += smoothArray[i];
        delta /= smoothFrames;

        //don't smooth when iterating
        if (!gain && overTime == 1f)
            return delta;

        frameToUse++;
        if (frameToUse >= smoothFrames)
        {
            frameToUse = 0;
        }
        if (gain)
            _currentFrameGain = frameToUse;
        else
            _currentFrameBurn = frameToUse;

        return delta;
    }

    public void Gain(float inDelta, float inTotal)
    {
        float percent = GetSmoothedDelta(inDelta, _smoothDeltaGain, true) / overTime;

        if (maxAlpha == 0f)
        {
            Color color = gainImage.color;
            color.a = 0f;
            gainImage.color = color;
        }
        else
        {
            Color color = gainImage.color;
            // Alpha grows from its current value by maxAlpha times percent times (maxDelta -
            // minDelta) times (1 + inTotal), plus minDelta, and is clamped to 0..maxAlpha.
            color.a = Mathf.Clamp(color.a + ((maxAlpha * percent) * (maxDelta - minDelta)) + (((maxAlpha * percent) * inTotal) * (maxDelta - minDelta)) + minDelta, 0f, maxAlpha);
            gainImage.color = color;
        }
        
        // DeltaAngle maps the stored z angle into -180..180 before lerping toward -45 * percent *
        // (1 + inTotal), and the result is clamped to -90..90.
        gainImage.transform.localEulerAngles = Mathf.Clamp(Mathf.Lerp(Mathf.DeltaAngle(0f, gainImage.transform.localEulerAngles.z), ((-45f) * percent) + ((-45f * inTotal) * percent), offset), -90f, 90f) * Vector3.forward;
    }

    public void Burn(float inDelta, float inTotal)
    {
        float percent = GetSmoothedDelta(-inDelta, _smoothDeltaBurn, false) / overTime;
        if(maxAlpha == 0f)
        {
            Color color = burnImage.color;
            color.a = 0f;
            burnImage.color = color;
        }
        else
        {
            Color color = burnImage.color;
            color.a = Mathf.Max(burnImage.color.a - ((maxAlpha * percent) * (maxDelta - minDelta)) - (((maxAlpha * percent) * inTotal) * (maxDelta - minDelta)) - minDelta, 0f);
            burnImage.color = color;
        }
        // Unlike Gain, this lerps the raw z angle toward 45 * percent * (1 + inTotal) and caps the
        // result only from above, at 90.
        burnImage.transform.localEulerAngles = Mathf.Min(Mathf.Lerp(burnImage.transform.localEulerAngles.z, ((45f) * percent) + ((45f * inTotal) * percent), offset), 90f) * Vector3.forward;
    }
}
