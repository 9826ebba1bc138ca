/*
 * Passes this object's trigger-exit events to subscribers, with the collider that left; it does
 * nothing if no one is subscribed.
 */
using System;
using UnityEngine;

public class GenericExternalExitTrigger : MonoBehaviour {

	private Action<Collider> _onExit;
	public event Action<Collider> onTriggerExit { add { _onExit += value; } remove { _onExit -= value; } }

    public void OnTriggerExit(Collider other)
    {
        if(_onExit != null)
        {
            _onExit(other);
        }
    }
}
