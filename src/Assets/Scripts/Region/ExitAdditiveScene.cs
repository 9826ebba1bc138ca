/*
 * Player-only trigger that leaves an additive scene through a chosen exit.
 */
using UnityEngine;

public class ExitAdditiveScene : TriggerOnlyByPlayer
{
	public AdditiveScene additiveScene;
	[Tooltip("What's the exit index to match the location name. 0 means the first one and will just use the location name without (index)")]
	public int exitIndex;

	[Tooltip("Do we want to auto save the game after we exit and finish loading")]
	public bool autoSave;

	public override void EnterTriggerAction()
	{
		// Exit reads these two fields, so they must be set before it is called.
		additiveScene._exitIndex = exitIndex;
		additiveScene._autoSave = autoSave;
		additiveScene.Exit();
	}

	public override void ExitTriggerAction()
	{		
	}
}
