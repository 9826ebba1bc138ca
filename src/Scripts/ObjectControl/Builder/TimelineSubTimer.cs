using UnityEngine;
using UnityEngine.Playables;

// A camera timeline of the campfire/sleep sequences; PlaybackTime is normalized and reaches _max when it has played through.
public class TimelineSubTimer : MonoBehaviour
{
    public const double _max = 1d;

    public PlayableDirector timeline;

    public double PlaybackTime
    {
        get
        {
            if (timeline == null || timeline.duration <= 0d || double.IsInfinity(timeline.duration))
                return _max;
            return System.Math.Min(timeline.time / timeline.duration, _max);
        }
    }

    public void Play(bool inFromStart = true)
    {
        gameObject.SetActive(true);
        if (timeline == null)
            return;
        if (inFromStart)
            timeline.time = 0d;
        timeline.Play();
    }
}
