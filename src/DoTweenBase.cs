using DG.Tweening;
using UnityEngine;

// Base of components that run one tween when asked, with the duration and ease set on them.
public class DoTweenBase : MonoBehaviour
{
    public float time = 1f;
    public Ease ease = Ease.Linear;

    public virtual void PerformTween()
    {
    }
}
