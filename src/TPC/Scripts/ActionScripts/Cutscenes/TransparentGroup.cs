using UnityEngine;

// Fades a group of UI out and back in through its CanvasGroup.
public class TransparentGroup : MonoBehaviour
{
	public void FadeOutObject()
	{
		GetComponent<CanvasGroup>().alpha = 0f;
	}

	public void FadeInObject()
	{
		GetComponent<CanvasGroup>().alpha = 1f;
	}
}
