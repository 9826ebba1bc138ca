using System;
using UnityEngine;

// How the player's body is steered: by the player's own input, or toward a target that it turns with.
[Serializable]
public class CharacterMotor
{
    public enum MovementControl
    {
        Manual,
        Target
    }

    public MovementControl movementControl = MovementControl.Manual;
    public Transform movementTarget;
    public Transform rotateWithTrigger;
    public bool headLookingWithBody = true;
}
