using UnityEngine;

// The nature renderer's settings that a cutscene reads: where the far fade of the first layer starts.
public class NatureRendererManager : MonoBehaviour
{
	public static NatureRendererManager inst;

	public float farFadeStartDistanceLayer1;

	public void Awake()
	{
		inst = this;
	}
}
