using UnityEngine;

// Moves a character by a velocity each frame through its CharacterController (or its transform), adding gravity.
public class MovementController : MonoBehaviour
{
    [Tooltip("Gravity is added to the vertical velocity while not grounded")]
    public bool useGravity = true;

    public CharacterController _characterController;
    [Tooltip("While set, a grounded character's falling speed is kept at one step of gravity")]
    public bool _clampGravity;
    public Vector3 _baseVelocity;
    public Vector3 velocity;

    public void Awake()
    {
        if (_characterController == null)
            _characterController = GetComponent<CharacterController>();
    }

    // Moves with inVelocity this frame; the vertical part falls with gravity.
    public void ApplyVelocity(Vector3 inVelocity)
    {
        float dt = Time.deltaTime;
        bool grounded = _characterController != null && _characterController.isGrounded;
        _baseVelocity = inVelocity;
        if (useGravity)
        {
            _baseVelocity.y = velocity.y + Physics.gravity.y * dt;
            if (grounded && _clampGravity)
                _baseVelocity.y = Mathf.Max(_baseVelocity.y, Physics.gravity.y * dt);
        }
        velocity = _baseVelocity;
        if (_characterController != null && _characterController.enabled)
            _characterController.Move(velocity * dt);
        else
            transform.position += velocity * dt;
    }
}
