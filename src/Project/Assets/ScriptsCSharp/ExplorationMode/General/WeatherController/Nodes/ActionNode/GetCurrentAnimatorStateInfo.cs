/*
 * Reads the agent Animator's current state on one layer into blackboard variables, failing when a
 * named state is required and not playing.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Runtime.CompilerServices;

[Category("Mecanim")]
[Name("Get Current AnimatorStateInfo")]
public class GetCurrentAnimatorStateInfo : ActionTask<Animator> {

	public BBParameter<int> layerIndex;
	public BBParameter<string> specificStateName;
	public BBParameter<float> normalizedTime;
	public BBParameter<float> length; //the animation length.

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnExecute(){
	
		var info = agent.GetCurrentAnimatorStateInfo(layerIndex.value);
		// An empty state name accepts whatever state is current. On a mismatch, the outputs keep
		// their old values.
		if ( !string.IsNullOrEmpty(specificStateName.value) && !info.IsName(specificStateName.value)){
			EndAction(false);
			return;
		}
		normalizedTime.value = info.normalizedTime;
		length.value = info.length;
		EndAction(true);
	}
}
