/*
 * Holds the inspector settings for fading a PuppetMaster ragdoll. These are the PuppetMaster to
 * act on, the speeds for fading its pin weight and muscle weight, and the muscle weights to reach
 * on death and on knockdown.
 */
using System.Collections;
using UnityEngine;
using RootMotion.Dynamics;
using RootMotion;
using System.Runtime.CompilerServices;

public class PuppetFadeInRagdollDeath : MonoBehaviour
{
    [InspectorButton("Kill", "Kill", 200f, false)]
    [Tooltip("Reference to the PuppetMaster component.")]
    public PuppetMaster puppetMaster;
    [Tooltip("The speed of fading out PuppetMaster.pinWeight.")]
    public float fadeOutPinWeightSpeed;
    [Tooltip("The speed of fading out PuppetMaster.muscleWeight.")]
    public float fadeOutMuscleWeightSpeed;
    [Tooltip("The muscle weight to fade out to.")]
    public float deadMuscleWeight;
    [Tooltip("The muscle weight to fade out to.")]
    public float knockdownMuscleWeight;


    //Called by the button
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Kill()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetWeight()
    {
    }

    // Fades PM.puppetMaster.pinWeight out
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator FadeOutPinWeight()
    {
        yield return null;
    }

    // Fades PM.puppetMaster.muscleWeight out
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator FadeOutMuscleWeight()
    {
        yield return null;
    }

}
