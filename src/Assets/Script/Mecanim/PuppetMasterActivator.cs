/*
 * Turns a PuppetMaster ragdoll on with an impulse and explosion applied to each child Rigidbody,
 * and turns it off again with its weights reset. Enabling stores the force arguments in fields and
 * enables the PuppetMaster and BehaviourPuppet, then waits one frame before AddForce reads those
 * fields. Disabling also waits a frame before switching both components off and resetting weights.
 * Both entry points first stop every coroutine on this component, so a pending enable or disable
 * is cancelled by the other.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.CompilerServices;
using RootMotion.Dynamics;
using RootMotion;
using RootMotion.FinalIK;
using static RootMotion.FinalIK.IKSolver;

public class PuppetMasterActivator : MonoBehaviour {
    
	[Tooltip("Reference to the PuppetMaster component.")]
	public PuppetMaster puppetMaster;

	[Tooltip("Reference to the BehaviorPuppet component.")]
	public BehaviourPuppet puppetBehavior;

	[Tooltip("The speed of fading out PuppetMaster.pinWeight.")]
	public float fadeOutPinWeightSpeed;

    [Tooltip("The speed of fading out PuppetMaster.muscleWeight.")]
	public float fadeOutMuscleWeightSpeed;

    [Tooltip("The muscle weight to fade out to.")]
	public float deadMuscleWeight;
	
	public Vector3 _force;
	public float _explosionForce;
	public Vector3 _explosionPos;
	public float _radius;
	public float _upwardsModifier;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void EnablePuppetMaster (Vector3 force, float explosionForce, Vector3 explosionPos, float radius, float upwardsModifier) {
		_force = force;
		_explosionForce = explosionForce;
		_explosionPos = explosionPos;
		_radius = radius;
		_upwardsModifier = upwardsModifier;
		
		puppetMaster.enabled = true;
		puppetBehavior.enabled = true;
		
		// Stopping coroutines here also cancels a pending WaitToDisable, so a quick disable
		// followed by an enable does not switch the puppet back off.
		StopAllCoroutines ();
		StartCoroutine (WaitToEnable());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public IEnumerator WaitToEnable () {
		// One frame is skipped so the newly enabled components have run before the impulse lands.
		yield return null;
		AddForce ();
    }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public IEnumerator FadeOutMuscleWeight () {
		// Lowers muscleWeight by speed times frame time each frame until it reaches zero or below;
		// with speed 2, a weight of 1 empties in about half a second.
		while(puppetMaster.muscleWeight > 0f) {
			puppetMaster.muscleWeight -= Time.deltaTime * fadeOutMuscleWeightSpeed;
			yield return null;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public IEnumerator FadeOutPinWeight () {
		while(puppetMaster.pinWeight > 0f) {
			puppetMaster.pinWeight -= Time.deltaTime * fadeOutPinWeightSpeed;
			yield return null;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddForce () {
		var rBoulders = GetComponentsInChildren<Rigidbody>();
		for (int i = 0; i < rBoulders.Length; ++i) {
			rBoulders[i].AddForce(_force, ForceMode.Impulse);

			rBoulders[i].AddExplosionForce(_explosionForce, _explosionPos, _radius, _upwardsModifier);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DisablePuppetMaster () {
		StopAllCoroutines ();
		StartCoroutine (WaitToDisable());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public IEnumerator WaitToDisable () {
		yield return null;
		puppetMaster.enabled = false;
		puppetBehavior.enabled = false;
		puppetMaster.muscleWeight = deadMuscleWeight;
		ResetWeight();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ResetWeight () {
		puppetMaster.pinWeight = 1f;
		puppetMaster.muscleWeight = 1f;
		// Walks every Transform under the PuppetMaster's target animator, and disables all IK
		// components in the subtree of each Transform whose subtree holds exactly one active
		// RagdollController.
		for(int i = 0; i < puppetMaster.targetAnimator.GetComponentsInChildren<Transform>().Length; ++i) {
			var t = puppetMaster.targetAnimator.GetComponentsInChildren<Transform>()[i];
			var c = t.GetComponentsInChildren<RagdollController>(true);

			if(t.GetComponentsInChildren<RagdollController>().Length == 1) {
				//disable all the IK components.
				var IK = t.GetComponentsInChildren<RootMotion.FinalIK.IK>();
				for(int j = 0; j < IK.Length; ++j) {
					IK[j].enabled = false;
				}
			}
		}
	}
}
