/*
 * On start, when the third-person camera controller has no effector target, creates one at the
 * hips bone position and parents it under the Animator.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using TPCamera;

[RequireComponent(typeof(ThirdPersonCameraController))]
public class AssignEffectorToRoot : MonoBehaviour {
	public ThirdPersonCameraController _tpcc;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
	{
		_tpcc = GetComponent<ThirdPersonCameraController>();
		// A target already assigned is left untouched.
		if (_tpcc != null && _tpcc.thirdPersonEffectorTarget == null)
		{
			var child = new GameObject("RootBoneEffectorTarget");

			child.transform.position = GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Hips).position;
			child.transform.localScale = Vector3.one;

            _tpcc.thirdPersonEffectorTarget = child.transform;
            // SetParent keeps world position by default, so the target stays at the hips and then
            // moves with the Animator's transform.
            _tpcc.thirdPersonEffectorTarget.SetParent(GetComponentInChildren<Animator>().transform);
        }

	}
}
