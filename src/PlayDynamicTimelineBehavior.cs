/*
 * On state entry, searches the scene for a GameObject by the given name and plays its
 * DynamicTimeline if it has one. A missing object or component does nothing.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class PlayDynamicTimelineBehavior : BaseBehavior
{
    public string dyanmicTimelineSceneReference;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The lookup runs on every entry and matches by object name.
        GameObject timeline = GameObject.Find(dyanmicTimelineSceneReference);
        if (timeline != null)
            timeline.GetComponent<TalneRex.Streaming.DynamicTimeline>()?.PlayDyanmicTimeline();
    }
}
