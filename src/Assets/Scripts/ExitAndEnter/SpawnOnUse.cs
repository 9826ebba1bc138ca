using UnityEngine;

// A particle object placed in an additive scene; AdditiveScene turns it off once the player has died often enough.
public class SpawnOnUse : MonoBehaviour
{
	/// <summary>
	/// Empty by default, leaving no death count to reach.
	/// </summary>
	[Tooltip("Turn the particle object off when the character deaths reach the first value")]
	public int[] toggleOffIfDeaths = new int[0];

	public GameObject particleObjectToSpawn;
}
