using System.Collections.Generic;
using UnityEngine;

// The ragdoll taking over from the animation: its objects on, and how much each ragdoll joint follows its animated bone.
public partial class RagdollController
{
	public class HipAnimator
	{
		public bool LerpMappingWeightToOne;
		public Dictionary<Transform, float> _mappingWeights = new Dictionary<Transform, float>();
		public Dictionary<Transform, Transform> _mappedBones = new Dictionary<Transform, Transform>();

		public void SetMappingWeight(Transform inAnimatorBone, Transform inRagdollJoint, float inWeight)
		{
			_mappedBones[inRagdollJoint] = inAnimatorBone;
			_mappingWeights[inRagdollJoint] = inWeight;
		}

		// Each joint's weight climbs back to one, over a second, while asked to.
		public void Step(float inDeltaTime)
		{
			if (!LerpMappingWeightToOne)
				return;
			foreach (Transform joint in new List<Transform>(_mappingWeights.Keys))
				_mappingWeights[joint] = Mathf.MoveTowards(_mappingWeights[joint], 1f, inDeltaTime);
		}
	}

	public HipAnimator hipAnimator = new HipAnimator();

	public void LateUpdate()
	{
		hipAnimator.Step(Time.deltaTime);
	}

	public void SetActiveRagdoll(bool inActive)
	{
		_isActive = inActive;
		for (int i = 0; i < toggleRagdollObjects.Length; ++i)
			toggleRagdollObjects[i].SetActive(inActive);
	}
}
