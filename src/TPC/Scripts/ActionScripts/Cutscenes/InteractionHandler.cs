using UnityEngine;

// What the player holds in his hands, and letting go of it.
public class InteractionHandler : MonoBehaviour
{
	public GameObject heldObject;

	public void ReleaseNetworkObject(GameObject inObject)
	{
		inObject.transform.SetParent(null);
		heldObject = null;
	}
}
