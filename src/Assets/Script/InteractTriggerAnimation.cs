/*
 * Makes an object interactable so that finishing an interaction fires a trigger on a target
 * Animator, waits interactOffTime seconds, then fires an "Off" trigger. The trigger name comes
 * from interactTriggerParameters, either drawn at random or taken in turn, with _currentIndex
 * stepping round the array after each play. InteractCallback only starts the coroutine and returns
 * at once, with the interacted flag cleared to false.
 */
using System.Collections;
using System.Collections.Generic;
using TalneRex.Data;
using TalneRex.Objects;
using UnityEngine;

public class InteractTriggerAnimation : MonoBehaviour, IInteractable
{

    [Tooltip("What's the prompt icon we want to show to interact this")]
    public Sprite interactIcon;
    public AnimatorAction playPlayerAnimation;
    public Animator targetAnimator;
    public float interactOffTime = 2f;
    public bool playRandom = false;
    public string[] interactTriggerParameters;

    /// <summary>
    /// Position of the next trigger to fire in sequence; it is kept between plays and wraps round
    /// the array.
    /// </summary>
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

    public IEnumerator PlayAnimationAndWait()
    {
        // Random.Range with int arguments leaves out the upper bound, so any index from 0 to
        // Length-1 can be drawn.
        string lMessage = (playRandom) ? interactTriggerParameters[Random.Range(0, interactTriggerParameters.Length)] : interactTriggerParameters[_currentIndex];
        targetAnimator.SetTrigger(lMessage);
        yield return new WaitForSeconds(interactOffTime);
        targetAnimator.SetTrigger("Off");

        // Wraps the index: with three parameters it goes 0, 1, 2, 0. It also advances after a
        // random pick, though it is not read then.
        _currentIndex = (_currentIndex + 1 >= interactTriggerParameters.Length) ? 0 : _currentIndex + 1;
    }




    public virtual bool InteractCallback(Player inActivator)
    {

        Debug.Log("fire interaction action is finished");
        // The coroutine runs on this component, so the "Off" trigger is not sent if the GameObject
        // is deactivated or destroyed during the wait.
        StartCoroutine(PlayAnimationAndWait());
        IsInteracted = false;

        return _isInteracted;
    }

    #endregion
}
