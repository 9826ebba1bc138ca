/*
 * Runs a campfire the player can interact with. StartInteract stores the player. InteractCallback
 * widens the camera field of view, bumps the player's hpOnCamera counter and plays the dynamic
 * timeline. While enabled, the component listens to its fire receiver's start and finish events.
 * It also loads the sprite of the first required item into the shared prompt UI, releasing it on
 * disable. InternalFinish plays sounds and stops the timeline, then CheckForFinish waits for
 * playback to end before enabling InteractionComplete and marking the campfire activated.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TalneRex;
using TalneRex.Data;
using TalneRex.Manager;
using TalneRex.Objects;
using TalneRex.Streaming;
using UnityEngine;

public partial class Campfire : MonoBehaviour, IInteractable
{
    [Tooltip("What's the prompt icon we want to show to interact this")]
    public Sprite interactIcon;

    /// <summary>
    /// OnEnable reads itemNeed[0] directly, so the array needs at least one entry.
    /// </summary>
    [Tooltip("What item we need to start this then we can interact. We will use the first one as the minimum requirement")]
    public string[] itemNeed;

    [Tooltip("What's the player transform when is interacting this")]
    public Transform playerPosition;

    public AnimationCurve fadeInInventoryCurve;
    public float _fadeInTime;

    public Transform playerSeatRock;

    public float seatRockOffset;
    public DynamicTimeline dynamicTimeline;

    public System.Collections.Generic.List<TimelineSubTimer> campfireCameras;

    [Tooltip("What materail we want to use for each renderer when there is no fire")]
    public RendererMaterialPair[] noFire;

    [Tooltip("What materail we want to use for each renderer when the fire is on")]
    public RendererMaterialPair[] onFire;

    [System.Serializable]
    public class RendererMaterialPair
    {
        public Renderer renderer;
        public Material material;

        public void Assign()
        {
            renderer.material = material;
        }
    }

    [Tooltip("What's the time for logitech led light up from center of keyboard to edge")]
    public float ledScaleUpTime;

    /// <summary>
    /// Filled in Awake from the seat rock's local position.
    /// </summary>
    public Vector3 seatRockDefaultPosition;
    public FireSystemReceiver _fireSystemReceiver;
    public bool _activated;
    public Player _player;
    public AddressableCount<Sprite> _itemNeedSprite;

    public virtual InteractType InteractType
    {
        get => InteractType.HapticsFeedBack;
    }

    public virtual Sprite InteractIcon
    {
        get => interactIcon;
    }

    public virtual bool ShowPrompt
    {
        get => true;
    }

    public virtual string CanInteract
    {
        get => ItemHelper.CheckRequirement(itemNeed, null);
    }

    /// <summary>
    /// Always reports false and the setter discards the value, so no interacted state is kept here.
    /// </summary>
    public virtual bool IsInteracted
    {
        get => false;
        set { }
    }

    public ItemData Data => null;
    public Transform _cacheForm;

    public Transform CacheForm
    {
        get => _cacheForm;
    }

    public Transform pickupIconLocation;
    /// <summary>
    /// Falls back to the campfire's own transform when no icon location is assigned.
    /// </summary>
    public Transform PickupIconLocation => pickupIconLocation ? pickupIconLocation : transform;

    public void Awake()
    {
        // Awake runs before OnEnable, and playerSeatRock must be assigned or this throws.
        seatRockDefaultPosition = playerSeatRock.transform.localPosition;
    }

    public void OnEnable()
    {
        // Subscribes only when a receiver is assigned; OnDisable removes the same handlers, so
        // enabling again does not add duplicate handlers.
        if (_fireSystemReceiver)
        {
            _fireSystemReceiver.OnFireStart += Open;
            _fireSystemReceiver.OnFireFinish += Close;
        }

        // The load is asynchronous; SpriteLoaded receives the handle when it completes.
        AddressableManager.LoadComponentAssetAsync<Sprite>(itemNeed[0], SpriteLoaded);
    }

    public void SpriteLoaded(AddressableCount<Sprite> inAddressableCount)
    {
        _itemNeedSprite = inAddressableCount;
        var data = inAddressableCount.Resource;
        // The prompt UI is a shared singleton, so each campfire that loads writes to the same
        // image.
        PlayerInteractPromptUI.instance.itemImage.sprite = data;
    }

    public void OnDisable()
    {
        if (_fireSystemReceiver)
        {
            _fireSystemReceiver.OnFireStart -= Open;
            _fireSystemReceiver.OnFireFinish -= Close;
        }

        // Releases only a handle that was loaded, then clears it so a later disable does not
        // release it again.
        if (_itemNeedSprite != null)
        {
            _itemNeedSprite.ReleaseAsset();
            _itemNeedSprite = default;
        }
    }

    public void InternalFinish()
    {
        MasterAudio.PlaySound3DAtVector3(PoolNames.GlobalSFX.CrowflywayAmbience, transform.position, volumePercentage: 0.2f);
        MasterAudio.PlaySound3DAtVector3(PoolNames.GlobalSFX.LogeItechSkpilyFire, transform.position);
        dynamicTimeline.StopDynamicTimeline();
        // The timeline is stopped first; CheckForFinish then waits until it reports it is no
        // longer playing.
        StartCoroutine(CheckForFinish());
    }

    public void PostLateUpdate()
    {
        LedControl.Inst.SetCampfireColor(1f, ledScaleUpTime);
    }

    public virtual bool StartInteract(Player inActivator)
    {
        _player = inActivator;

        return true;
    }

    public virtual bool InteractCallback(Player inActivator)
    {
        // The field-of-view lerp runs as a coroutine on this component, so it stops if the
        // campfire's object is deactivated.
        StartCoroutine(inActivator.CameraController.LerpFov(PlayerCamera.CampfireFov));

        inActivator.hpOnCamera.IncreaseCounter();
        dynamicTimeline.PlayDyanmicTimeline();

        return true;
    }

    public IEnumerator CheckForFinish()
    {
        // Yielding a plain value makes Unity resume the coroutine on the next frame before the
        // wait begins.
        yield return dynamicTimeline.GetHashCode();

        yield return new WaitUntil(() => !dynamicTimeline.IsPlaying);
        // The chained assignment sets both _activated and the InteractionComplete component's
        // enabled flag to true.
        InteractionComplete.instance.enabled = _activated = true;
    }

    /// <summary>
    /// Applies each renderer's material in turn; UseNoFireMaterial does the same with the noFire
    /// pairs.
    /// </summary>
    public void UseOnFireMaterial()
    {
        for (int i = 0; i < onFire.Length; i++)
        {
            onFire[i].Assign();
        }
    }

    public void UseNoFireMaterial()
    {
        for (int i = 0; i < noFire.Length; i++)
        {
            noFire[i].Assign();
        }
    }
}
