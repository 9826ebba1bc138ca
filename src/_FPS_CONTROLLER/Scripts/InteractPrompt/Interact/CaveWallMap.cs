/*
 * Makes a wall map interactable: interacting plays a looping location sound and a one-shot reveal
 * sound and raises a counter on the activating player. At Awake it queues
 * TurnOffMaterialSheenAndLogic with the MemoryGame singleton against linkDataMap, and that
 * callback dims the compass decal and disables the component. The loop sound is stopped when the
 * object is destroyed.
 */
using DarkTonic.MasterAudio;
using TalneRex;
using TalneRex.Data;
using TalneRex.Manager;
using TalneRex.Objects;
using UnityEngine;

public class CaveWallMap : MonoBehaviour, IInteractable
{
    [Tooltip("What's the prompt icon we want to show to interact this")]
    public Sprite interactIcon;

    public LinkBool linkDataMap;

    public Renderer compassDecal;
    public Material compassOffMaterial;

    public PoolNames.MasterAudioSound locationLoopSound;
    public DarkTonic.MasterAudio.PlaySoundResult _locationLoopSoundResult;

    public PoolNames.MasterAudioSound locationRevealSound;

    public virtual InteractType InteractType
    {
        get => InteractType.Locational;
    }

    public virtual Sprite InteractIcon
    {
        get => interactIcon;
    }

    public virtual string CanInteract
    {
        get => "";
    }

    public virtual bool IsInteracted
    {
        // Always reports not interacted and ignores assignments.
        get => false;
        set { }
    }

    public virtual bool ShowPrompt
    {
        get => true;
    }

    public ItemData Data => null;
    public Transform _cacheForm;

    public Transform CacheForm
    {
        get => _cacheForm;
    }

    public Transform pickupIconLocation;
    /// <summary>
    /// Falls back to this object's own transform when no icon location is assigned.
    /// </summary>
    public Transform PickupIconLocation => pickupIconLocation ? pickupIconLocation : transform;

    public void Awake() 
    { 
        SingletonManager.Get<MemoryGame>().QueueForLinkActivation(linkDataMap, TurnOffMaterialSheenAndLogic);
    }

    public void OnDestroy()
    {
        StopLoopingSound();
    }

    public void TurnOffMaterialSheenAndLogic()
    {
        // Reading material gives this renderer its own material instance, so the changes do not
        // reach other renderers sharing the asset.
        Material mat = compassDecal.material;
        mat.SetFloat("Vector1_F2E5D99", 0);
        mat.SetFloat("Vector1_2E9C351B", 0);
        mat.SetColor("Color_C602AD59", new Color(0.5f, 0.5f, 0.5f, 1));
        mat.SetColor("Color_BDD760C2", new Color(1f, 1f, 1f, 1));
        this.enabled = false;
    }

    public void StopLoopingSound()
    {
        if (_locationLoopSoundResult.IsPlaying)
        {
            _locationLoopSoundResult.ActingVariation.Stop();
        }
    }
    
    public virtual bool StartInteract(Player inActivator) { return true; }

	public virtual bool InteractCallback(Player inActivator)
	{ 
		// The result is kept so StopLoopingSound can stop this loop later.
		_locationLoopSoundResult = MasterAudio.PlaySound(locationLoopSound);

        MasterAudio.PlaySound(locationRevealSound);

        inActivator.hpOnCamera.IncreaseCounter();

		return true;
	}

    public void OnDrawGizmos()
    {
        // Raises the box center by half the y scale so the box's bottom sits at the object's
        // position; a y scale of 2 puts the center 1 unit up.
        Vector3 boxPos = new Vector3(transform.position.x, transform.position.y + this.transform.localScale.y/2, transform.position.z);
        Gizmos.DrawWireCube(boxPos, transform.localScale);
    }

}
