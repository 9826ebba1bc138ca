/*
 * Loads the region of the SECTR_RegionLoader on this object when the player enters this trigger,
 * and detaches it when the player enters the separate externalExitTrigger.
 */
using UnityEngine;

public class DetachRegionLoaderTrigger : TriggerOnlyByPlayer
{
	public ExternalTrigger externalExitTrigger;

	public SECTR_RegionLoader _regionLoader;

	public new void Start()
	{
		base.Start();

		_regionLoader = GetComponent<SECTR_RegionLoader>();

		externalExitTrigger.onEnterTriggerAction += InteralExitTriggerAction;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		
		// Unsubscribing keeps the external trigger from calling back into this destroyed object.
		externalExitTrigger.onEnterTriggerAction -= InteralExitTriggerAction;
	}

	public override void EnterTriggerAction()
	{
		if(!_regionLoader.IsRegionLoaded)
			_regionLoader.LoadRegion();
	}

	public override void ExitTriggerAction()
	{
	}

	public void InteralExitTriggerAction()
	{
		if(_regionLoader.IsRegionLoaded)
			_regionLoader.DetachRegion();
	}
}
