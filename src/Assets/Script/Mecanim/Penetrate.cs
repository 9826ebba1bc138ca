using UnityEngine;

// A ragdoll bone's collider; its dimension is the physics layer it collides in, that of its owner.
public class Penetrate : MonoBehaviour
{
	public int dimension
	{
		get { return gameObject.layer; }
		set { gameObject.layer = value; }
	}
}
