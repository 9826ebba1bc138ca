using UnityEngine;

// Played by a state behaviour on the object it spawned: the effect moves to the point, turns up along the normal, and runs.
public partial class EffectController : IEffectController
{
    public void PlayEffect(Vector3 inPosition, Vector3 inNormal)
    {
        transform.position = inPosition;
        transform.up = inNormal;
        StartEffect();
    }
}
