using System.Runtime.CompilerServices;
using UnityEngine;

public class PlayDynamicTimelineBehavior : BaseBehavior
{
    public string dyanmicTimelineSceneReference;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        SceneManager.Instance.PlayDynamicTimeline(dyanmicTimelineSceneReference);
    }
}
