/*
 * Shows and hides a list of objects when a collider on a chosen layer enters or leaves this
 * object's trigger, without the player-trigger base class. Init prepares each object once, enter
 * and exit set them active or inactive, and _triggered records the state. When initOnFirstUpdate
 * is set, the first Update copies the objects into a working list, which every later Update forces
 * to match _triggered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TalneRex.Generics;
using System.Runtime.CompilerServices;

public class TriggerObjectActivationByFrame : MonoBehaviour
{
	public TriggeredObject[] objects;
	public bool initOnStart;
	public bool initOnFirstUpdate;
	/// <summary>
	/// Compared with the collider's layer index, not a layer mask.
	/// </summary>
	public int useLayer;
	public bool triggerOnce;

	public bool _triggered;
	public bool _init;

	public List<GameObject> _allTriggeredObjects = new List<GameObject>();
	public List<GameObject> _workingTriggerdObjects = new List<GameObject>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		if (initOnStart)
			Init();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Start()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Init()
	{
		// _init stops a second run from preparing and listing the objects again.
		if (_init)
			return;
		for (int i = 0; i < objects.Length; i++)
		{
			TriggeredObject to = objects[i];
			if (to.gameObject.InstantiateAsyncOrNot())
			{
				GameObject go = to.gameObject.InstNotInScripts();
				if (go.transform.parent != null)
				{
					Collider col = go.transform.parent.GetComponent<Collider>();
					if (col != null)
						Airship.IgnoreCollider(go.GetComponent<Collider>(), col, false);
					go.transform.SetParentNoScale(go.transform.parent);
				}
				// Each object starts hidden, or with only its direct children switched on.
				if (!to.activateOneDeepChildren)
					go.SetActiveRecursively(false);
				else
					go.ActivateOneDeepChildren();
				to.gameObject = go;
			}
			else
			{
				if (!to.activateOneDeepChildren)
					to.gameObject.SetActiveRecursively(false);
				else
					to.gameObject.ActivateOneDeepChildren();
			}
		}
		for (int i = 0; i < objects.Length; i++)
		{
			TriggeredObject to = objects[i];
			_allTriggeredObjects.Add(to.gameObject);
		}
		_init = true;
    }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddToList()
	{
		for (int i = 0; i < objects.Length; i++)
		{
			TriggeredObject to = objects[i];
			_workingTriggerdObjects.Add(to.gameObject);
		}
		// Cleared so the list is filled only once; setting it again would add the objects a second
		// time.
		initOnFirstUpdate = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer != useLayer)
			return;
		// Once triggered with triggerOnce, both enter and exit are ignored, so the objects stay
		// on.
		if (_triggered && triggerOnce)
			return;
		for (int i = 0; i < objects.Length; i++)
		{
			TriggeredObject to = objects[i];
			to.gameObject.SetActive(true);
			if(to.activateOneDeepChildren)
				to.gameObject.ActivateOneDeepChildren();
		}
		_triggered = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Update()
	{
		if(initOnFirstUpdate)
			AddToList();
		//Force Activate for objects that didnt get activated due to trigger collider issue.
		for (int i = 0; i < _workingTriggerdObjects.Count; i++)
		{
			GameObject go = _workingTriggerdObjects[i];
			// Runs every frame, so the working list always ends the frame matching _triggered.
			go.SetActive(_triggered);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnTriggerExit(Collider col)
	{
		if (col.gameObject.layer != useLayer)
			return;
		if (_triggered && triggerOnce)
			return;
		for (int i = 0; i < objects.Length; i++)
		{
			TriggeredObject to = objects[i];
			to.gameObject.SetActive(false);
		}
		_triggered = false;
	}

	[Serializable]
	public class TriggeredObject
	{
		public GameObject gameObject;
		public bool activateOneDeepChildren;
	}
}
