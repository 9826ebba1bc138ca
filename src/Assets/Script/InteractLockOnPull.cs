/*
 * Fills the interactable contract for an object whose use does nothing but log a message. It
 * reports itself as an ACT interaction with a fixed "Interact" prompt and an icon set in the
 * inspector. As written, both interaction entry points clear the interacted flag and return it,
 * which comes back false.
 */
using TalneRex.Data;
using TalneRex.Streaming;
using UnityEngine;
using TalneRex.Utility;
using TalneRex.Objects;

public class InteractLockOnPull : MonoBehaviour,IInteractable
{
    [Tooltip("What's the prompt icon we want to show to interact this")]
    public Sprite interactIcon;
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

    /// <summary>
    /// Carries no item data, so callers get null here.
    /// </summary>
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

    /// <summary>
    /// The flag is cleared before it is returned, so this result is false; subclasses may override.
    /// </summary>
    public virtual bool StartInteract(Player inActivator)
    {
        Debug.Log("To do something..");
        IsInteracted = false;
        return _isInteracted;
    }

    public virtual bool InteractCallback(Player inActivator)
    {
        Debug.Log("fire interaction action is finished");
        IsInteracted = false;

        return _isInteracted;
    }

    #endregion
}
