using UnityEngine;

// The paper doll shows the ragdoll on the UI stage: its animator, its layer, its pose matched to the player's.
public partial class RagdollController
{
	public Animator playerAnimator => GetComponent<Animator>();

	public void SetLayerRecursively(int inLayer)
	{
		SetLayerRecursively(gameObject, inLayer);
	}

	public void SetLayerRecursively(GameObject inRoot, int inLayer)
	{
		inRoot.layer = inLayer;
		foreach (Transform child in inRoot.transform)
			SetLayerRecursively(child.gameObject, inLayer);
	}

	// Each bone takes the local pose of the bone of the same name under the animator.
	public void UpdateTransforms(Animator inAnimator)
	{
		if (inAnimator == null)
			return;
		foreach (Transform bone in GetComponentsInChildren<Transform>(true))
		{
			Transform source = inAnimator.transform.FindDeepChild(bone.name);
			if (source == null || source == bone)
				continue;
			bone.localPosition = source.localPosition;
			bone.localRotation = source.localRotation;
		}
	}
}
