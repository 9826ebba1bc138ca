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

public static class PenetrateDimension
{
	// A dimension (the physics layer something lives in) as a ragdoll bone's collider takes it: the same layer.
	public static int ToPenetrateDimension(this int inDimension)
	{
		return inDimension;
	}
}
