/*
 * Relays physics trigger events from this collider to any number of TriggerParent components, so a
 * trigger shape outside a parent's hierarchy can still report to it. Parents join through
 * AddParent and leave through RemoveParent, and each enter or exit is forwarded to every parent
 * with this link's transform as the trigger.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class TriggerLink : MonoBehaviour
{
    public void AddParent(TriggerParent inParent)
    {
        // A parent already in the list is not added twice; with trigger solver logging on it is
        // logged as an error.
        if (this._triggerParents.Contains(inParent))
        {
            if (GameSettings.Instance.logging.triggerSolver)
            {
                Debug.LogError(string.Concat(new string[]
                {
                    inParent.transform.GetGameObjectPath(),
                    " Add Parent ",
                    this._cacheForm.GetGameObjectPath(),
                    " Warning Already Linked"
                }));
                return;
            }
        }
        else
        {
            if (GameSettings.Instance.logging.triggerSolver)
            {
                Debug.Log(string.Concat(new string[]
                {
                    inParent.transform.GetGameObjectPath(),
                    " Add Parent ",
                    this._cacheForm.GetGameObjectPath()
                }));
            }
            this._triggerParents.Add(inParent);
        }
    }

    public void RemoveParent(TriggerParent inParent)
    {
        if (GameSettings.Instance.logging.triggerSolver)
        {
            Debug.Log(string.Concat(new string[]
            {
                this._cacheForm.GetGameObjectPath(),
                " Remove Parent ",
                inParent.transform.GetGameObjectPath()
            }));
        }
        this._triggerParents.Remove(inParent);
    }

    /// <summary>
    /// Calls the callback with each registered parent and this link's transform; with no parents it
    /// does nothing.
    /// </summary>
    public void TraverseParent(Action<TriggerParent, Transform> inCallback)
    {
        if (this._triggerParents.Count > 0)
        {
            for (int i = 0; i < this._triggerParents.Count; i++)
            {
                inCallback(this._triggerParents[i], this._cacheForm);
            }
        }
    }

    public void Awake()
    {
        this._cacheForm = base.transform;
        // Made only when not already set, so any entries in the list are kept.
        if (this._triggerParents == null)
        {
            this._triggerParents = new List<TriggerParent>();
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (this._triggerParents.Count > 0)
        {
            for (int i = 0; i < this._triggerParents.Count; i++)
            {
                // Parents destroyed without leaving the list fail Unity's null check for destroyed
                // objects and are skipped.
                if (this._triggerParents[i])
                {
                    this._triggerParents[i].TriggerEnter(other, this._cacheForm);
                }
            }
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (this._triggerParents.Count > 0)
        {
            for (int i = 0; i < this._triggerParents.Count; i++)
            {
                if (this._triggerParents[i])
                {
                    this._triggerParents[i].TriggerExit(other, this._cacheForm);
                }
            }
        }
    }

    /// <summary>
    /// This object's transform, cached in Awake and handed to parents as the trigger argument.
    /// </summary>
    public Transform _cacheForm;

    public List<TriggerParent> _triggerParents;
}
