using UnityEngine;

// Added to the damage transition when a frosted cutscene ends: the camera override it leaves the transition.
public class DisableTransition : MonoBehaviour
{
	public float _camOverride;
}
