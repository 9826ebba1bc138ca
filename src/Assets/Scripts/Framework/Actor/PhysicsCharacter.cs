using UnityEngine;

// The player's physical movement: the input stick it is driven by and the movement parameters InGameMode sets each frame.
public class PhysicsCharacter
{
    public class MovementParams
    {
        public float inMoveX;
        public float inMoveY;
        public bool lerpPlayerInputStick = true;
        public bool lerpPlayerInputStickGroundedOnly;
        public bool lerpPlayerInputStickOnStop;
        public bool allowAirDash = true;
        public bool allowAirDownwardsDash = true;
    }

    public class MovementState
    {
        public MovementParams inParams = new MovementParams();
    }

    public MovementState _movement = new MovementState();
    public Vector3 _unityInputStick;
    public Vector3 _sailOffset;

    public MovementState Movement => _movement;
    public bool CanPlayerInputStick { get; set; } = true;
    // Moving along the nav mesh (true) or by physics, which can leave the ground.
    public bool AgentMode { get; set; } = true;

    public Vector3 UnityInputStick
    {
        get => _unityInputStick;
        set
        {
            _unityInputStick = value;
            _movement.inParams.inMoveX = value.x;
            _movement.inParams.inMoveY = value.z;
        }
    }

    // Let go of the stick; at once, the movement's input stops too instead of easing out.
    public void ZeroPlayerInputStick(bool inImmediate = false)
    {
        _unityInputStick = Vector3.zero;
        if (inImmediate)
        {
            _movement.inParams.inMoveX = 0f;
            _movement.inParams.inMoveY = 0f;
        }
    }

    public void ResetSailPosition()
    {
        _sailOffset = Vector3.zero;
    }
}
