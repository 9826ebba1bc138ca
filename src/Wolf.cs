/*
 * Root motion drives a NavMesh agent: OnAnimatorMove sets the agent's speed from the animator's
 * movement and turns the wolf toward the agent's steering target.
 */
using UnityEngine;
using UnityEngine.AI;

public class Wolf : Character
{
    public float turnDampTime;
    public NavMeshAgent _navMeshAgent;
    public float _currentTurn;
    private float _turnVelocity;

    public override void Awake()
    {
        base.Awake();
        _navMeshAgent = GetComponent<NavMeshAgent>();
    }

	public void OnAnimatorMove()
    {
        if (Time.deltaTime > 0)
        {
            // Speed comes from root motion, so 0.1 m moved in 0.02 s gives a speed of 5.
            _navMeshAgent.speed = (_animator.deltaPosition / Time.deltaTime).magnitude;

            // The target is offset one unit toward the wolf's right.
            Vector3 rotateTowardsPosition = _navMeshAgent.steeringTarget + transform.right;
            Vector3 directionToLookingAt = rotateTowardsPosition - transform.position;
            directionToLookingAt.y = 0.0f;

            if (directionToLookingAt.magnitude > 0.0f)
            {
                // The cross product's y is the sine of the signed angle, positive to the right; a
                // target 30 degrees away gives 0.5, which settles at 22.5 degrees of turn per
                // call.
                float signedCrossZ = Vector3.Cross(transform.forward.normalized, directionToLookingAt.normalized).y;
                _currentTurn = Mathf.SmoothDamp(_currentTurn, signedCrossZ, ref _turnVelocity, turnDampTime);

                var euler = transform.rotation.eulerAngles;
                euler.y += _currentTurn * 45;
                transform.rotation = Quaternion.Euler(euler);
            }
        }
    }
}
