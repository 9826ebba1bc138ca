/*
 * When this object starts and its third-person camera controller has no player target, it creates
 * an empty target at the head bone's position and parents it under the child animator.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using TPCamera;

public class AssignPlayerToRoot : MonoBehaviour {
	public ThirdPersonCameraController _tpcc;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
	{
		_tpcc = GetComponent<ThirdPersonCameraController>();
		if (_tpcc != null && _tpcc.player == null)
		{
			var child = new GameObject("EffectorTarget");

			child.transform.position = GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Head).position;
			child.transform.localScale = Vector3.one;

			_tpcc.player = child.transform;
			// SetParent keeps the world position by default, so the target stays at the head.
			_tpcc.player.SetParent(GetComponentInChildren<Animator>().transform);
        }

	}
}
