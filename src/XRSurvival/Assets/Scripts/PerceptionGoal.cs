using System.Collections.Generic;
using UnityEngine;

// A place the enemies perceive around: a position within its range is one they can see.
public class PerceptionGoal : MonoBehaviour
{
    public static readonly List<PerceptionGoal> _active = new List<PerceptionGoal>();

    public float range;

    public void OnEnable() { _active.Add(this); }
    public void OnDisable() { _active.Remove(this); }

    public static bool IsPositionInRange(Vector3 inPosition)
    {
        foreach (PerceptionGoal goal in _active)
        {
            if ((goal.transform.position - inPosition).sqrMagnitude <= goal.range * goal.range)
                return true;
        }
        return false;
    }
}
