/*
 * Adds procedural sway to a camera that looks at a target. FixedUpdate records the target's
 * displacement over each physics step. LateUpdate points the camera along that displacement plus
 * the offset to the target, then rotates it by sine-based sway whose size grows with the target's
 * speed.
 */
using UnityEngine;

public class TPCCHandCam : MonoBehaviour {

	public Transform target;
	public Vector3 targetLastPosition;
	public Vector3 followVelocity;

	[SerializeField] public float swaySpeed = 2f;

	[SerializeField] public float baseSwayAmount = 1f;
	[SerializeField] public float trackingSwayAmount = 2f;
	[SerializeField] public float trackingZSwayAmount = 2f;
	[SerializeField] public float trackingZSwayTime = 2f;
	[SerializeField] public float trackingZSwayTimeMinClamp = 0.1f;
	[SerializeField] public float clampZRotation = 10f;
	public float zRotate;
    public float lastZSwayTime;
	[Range(-1f, 1f)]
	[SerializeField] public float trackingBias = 0f;

	public void Start() {
		targetLastPosition = target.position;
	}

	public void FixedUpdate() {
		// Last minus current, so this vector points opposite to the target's motion over one
		// physics step.
		followVelocity = targetLastPosition - target.position;
		targetLastPosition = target.position;
	}

	public void LateUpdate() {
		Vector3 targetDeltaRotation = new Vector3(0f, 0f, 0f);

		targetDeltaRotation.x = Mathf.Sin(Time.time * swaySpeed) * baseSwayAmount;
		targetDeltaRotation.y = Mathf.Cos(Time.time * swaySpeed) * baseSwayAmount;

		targetDeltaRotation.y += Mathf.Sin(Time.time * swaySpeed / 4) * trackingSwayAmount * followVelocity.magnitude;

		if (trackingBias > 0) {
			float bias = Mathf.Sign(Vector3.Dot(target.position, followVelocity));

			if (bias < 0f) //backwards
				targetDeltaRotation.y *= 1 - Mathf.Abs(trackingBias);
			else //forwards
				targetDeltaRotation.y *= 1 + Mathf.Abs(trackingBias);

		} else if (trackingBias < 0) {
			float bias = Mathf.Sign(Vector3.Dot(target.position, followVelocity));

			if (bias > 0f) //forwards
				targetDeltaRotation.y *= 1 - Mathf.Abs(trackingBias);
			else //backwards
				targetDeltaRotation.y *= 1 + Mathf.Abs(trackingBias);
		}

		// Angle between the displacement and the target's forward, divided by 10 and clamped: 90
		// degrees gives 1 and 5 degrees gives 0.5.
		trackingZSwayTime = Mathf.Clamp(Vector3.Angle(followVelocity, target.forward) / 10, trackingZSwayTimeMinClamp, 1f);

        // Adds the time since the previous LateUpdate, so zRotate advances with elapsed time.
        zRotate = (zRotate + (Time.time - lastZSwayTime));

        targetDeltaRotation.z = Mathf.Sin(zRotate / trackingZSwayTime) * trackingZSwayAmount * followVelocity.magnitude;

		// A lerp factor of 1 returns the second vector, which is the displacement plus the offset
		// from camera to target.
		transform.localRotation = Quaternion.LookRotation(Vector3.Lerp((target.position - transform.position), followVelocity + (target.position - transform.position), 1f));

		transform.Rotate(-targetDeltaRotation);
        lastZSwayTime = Time.time;
	}

}
