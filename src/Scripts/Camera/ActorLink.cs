using UnityEngine;

// Links a camera rig to the actor it follows; a cinematic follower takes the target's whole transform, ignoring the follow axes.
public class ActorLink : MonoBehaviour
{
	public bool cinematicFollower;
}
