using UnityEngine;

// An effect that a state behaviour plays on a spawned object, from a point and along a normal.
public interface IEffectController
{
    void PlayEffect(Vector3 inPosition, Vector3 inNormal);
}
