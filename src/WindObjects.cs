using UnityEngine;

// An animator whose wind parameter follows the weather's wind.
public class AnimatorWindObject : MonoBehaviour
{
    public Animator animator;
    /// <summary>
    /// Must match a parameter name on the animator.
    /// </summary>
    public string windParameter = "Wind";
}

// A dynamic bone that the weather's wind moves.
public class DynamicBoneWindObject : MonoBehaviour
{
}
