using System;
using System.Collections.Generic;
using UnityEngine;

// The water: the characters that follow this one, and the pushes and speed changes that characters in the water put on it.
public partial class Character
{
    public List<Character> Followers = new List<Character>();
    public List<Func<Vector3>> ForcesAccumulate = new List<Func<Vector3>>();
    public List<Func<float>> CharacterForcesSpeedMultipliers = new List<Func<float>>();

    public virtual Vector3 Velocity
    {
        get
        {
            Rigidbody body = GetComponent<Rigidbody>();
            return body != null ? body.velocity : Vector3.zero;
        }
    }

    // The push this character gives the one it is with while it is in the water: its own movement.
    public Vector3 ForceAccumulateWater()
    {
        return InWater ? Velocity : Vector3.zero;
    }

    // How much of its speed the one it is with keeps while this character is in the water: the deeper it swims, the less.
    public float ForceSpeedWater()
    {
        return InWater ? 1f / (1f + WaterSwimDepthAdd) : 1f;
    }
}
