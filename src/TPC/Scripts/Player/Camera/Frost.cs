using UnityEngine;

// The camera's frost image effect: how much of the screen is frosted and its vignette; nothing is drawn.
public class Frost : MonoBehaviour
{
	public static Frost inst;

	[Range(0f, 1f)]
	public float frostAmount;
	public float vignetteIntensity;

	public void Awake()
	{
		inst = this;
	}
}
