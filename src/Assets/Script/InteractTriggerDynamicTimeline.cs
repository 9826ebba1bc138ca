/*
 * On the interaction callback, plays a dynamic timeline and, when it finishes, activates one set
 * of objects and destroys another after destroyTime seconds. For a timeline already in the scene,
 * it activates the timeline object and plays it if it has not played before. It forces a replay
 * past the saved played state when ignoreSaveDataWhenPlayingDynamicTimeline is set. Otherwise it
 * starts a coroutine on this component that loads the timeline by its cutscene name. The finish
 * callback is set before playing or loading starts.
 */
using TalneRex.Data;
using TalneRex.Objects;
using UnityEngine;
using UnityEngine.Timeline;

public class InteractTriggerDynamicTimeline : MonoBehaviour, IInteractable
{
    [Tooltip("What's the prompt icon we want to show to interact this")]
    public Sprite interactIcon;

    [Tooltip("Set this to true if the Dynamic Timeline is already in the scene.")]
    public bool isSceneReference;

    [Tooltip("Play the Dyanmic Timeline ignoring the save data saying it has already played.")]
    public bool ignoreSaveDataWhenPlayingDynamicTimeline;
    public TalneRex.Streaming.DynamicTimeline dynamicTimeline;

    public GameObject[] enableOnFinish;
    public GameObject[] destroyOnFinish;
    public float destroyTime;

    public TalneRex.Streaming.DynamicTimeline _dynamicTimeline;
    public int _currentIndex = 0;
    public bool _isInteracted;
    public Transform _cacheForm;
    public Transform pickupIconLocation;
    public virtual InteractType InteractType
    {
        get { return InteractType.ACT; }
    }

    public virtual Sprite InteractIcon
    {
        get { return interactIcon; }
    }
    public virtual string CanInteract
    {
        get { return "Interact"; }
    }

    public virtual bool IsInteracted
    {
        get { return _isInteracted; }
        set { _isInteracted = value;}
    }

    public virtual bool ShowPrompt
    {
        get{ return true;}
    }

    public ItemData Data
    {
        get { return null; }
    }

    public Transform CacheForm
    {
        get { return _cacheForm;}
    }

    public Transform PickupIconLocation
    {
        get { return pickupIconLocation;}
    }

    #region Unity callback
    public void Awake()
    {
    }

    #endregion

    #region Inherited

    public virtual bool StartInteract(Player inActivator)
    {
        Debug.Log("To do something..");
        IsInteracted = false;
        return _isInteracted;
    }

    public virtual bool InteractCallback(Player inActivator)
    {
        if(dynamicTimeline)
        {
            // Plain assignment replaces any finish callback set earlier rather than adding to it,
            // so only this one runs.
            dynamicTimeline.onFinishCallback = (TalneRex.Streaming.DynamicTimeline inDynamicTimeline) =>
            {
                if(isSceneReference)
                {
                    // For scene timelines, the finish also sets up a stop callback that clears the
                    // play callback.
                    inDynamicTimeline.stopCallback = () => { inDynamicTimeline.onPlayCallback = null; };
                }

                if(enableOnFinish != null)
                {
                    for(int i = 0; i < enableOnFinish.Length; i++)
                    {
                        enableOnFinish[i].SetActive(true);
                    }
                }

                if(destroyOnFinish != null)
                {
                    for(int i = 0; i < destroyOnFinish.Length; i++)
                    {
                        // Each object is destroyed destroyTime seconds after the finish; with zero
                        // it goes at the end of the current frame.
                        Destroy(destroyOnFinish[i], destroyTime);
                    }
                }
            };

            if(isSceneReference)
            {
                dynamicTimeline.gameObject.SetActive(true);

                // A scene timeline that has already played, without the ignore flag, is activated
                // but not played.
                if(!dynamicTimeline.hasPlayedOnce)
                {
                    dynamicTimeline.PlayDyanmicTimeline();
                }
                else if(ignoreSaveDataWhenPlayingDynamicTimeline && dynamicTimeline.hasPlayedOnce)
                {
                    dynamicTimeline.ForcePlayIgnoreSaveData();
                }
            }
            else
            {
                StartCoroutine(dynamicTimeline.ILoadTimeline(dynamicTimeline.cutsceneName));
            }
        }

        // The interacted flag is not changed here, so its current value is returned.
        return _isInteracted;
    }
    #endregion
}
