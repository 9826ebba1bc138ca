/*
 * Turns this object's own movement into a push on whatever enters its trigger: FixedUpdate records
 * the position every physics step, and the trigger callbacks divide the distance moved since that
 * record by the frame time to get a velocity.
 */
using UnityEngine;

public class VelocityTrigger : MonoBehaviour
{
    public LayerMask layers;

    public Vector3 _lastPosition;
    public Vector3 _velocity;

    public bool _triggered;

    public Collider _actor;

    // Use this for initialization
    public void Start()
    {
	    _lastPosition = transform.position;
    }

    public void FixedUpdate()
    {
	    _lastPosition = transform.position;
    }

    public void OnTriggerEnter(Collider col)
    {
	    _velocity = (transform.position - _lastPosition) / Time.deltaTime;
	    _lastPosition = transform.position;
	    _triggered = true;

	    // A displacement of 0.02 units in a 0.02 s step gives a velocity of 1, which becomes a
	    // force of 200 applied half a unit below the entering collider's transform.
	    _velocity *= 200;
	    col.attachedRigidbody.AddForceAtPosition(_velocity, col.transform.position - new Vector3(0, 0.5f, 0));
	    Debug.DrawRay(transform.position, new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z));
	}

    public void OnTriggerStay(Collider col)
    {

	    _velocity = (transform.position - _lastPosition) / Time.deltaTime;
	    _lastPosition = transform.position;
	    _triggered = true;
	}

    public void OnTriggerExit(Collider col)
    {
    }
}
