/*
 * Hides UI elements that scroll past a vertical band bounded by contentTop and contentBottom.
 * Start must run before Update, since it fills _rectTransforms in step with canvasGroups. Each
 * frame, fully opaque groups are skipped, partly faded ones get alpha 0 once past a bound, and
 * hidden ones have their bottom offset raised.
 */
using UnityEngine;

public class ScrollHider : MonoBehaviour
{
	public CanvasGroup[] canvasGroups;
	public RectTransform[] _rectTransforms;
	public float
		contentTop,
		contentBottom;

	// Start is called before the first frame update
	public void Start ()
	{
		_rectTransforms = new RectTransform[canvasGroups.Length];
		for (int i = 0; i < canvasGroups.Length; i++)
			_rectTransforms [i] = canvasGroups [i].GetComponent<RectTransform> ();
	}

	// Update is called once per frame
	public void Update ()
	{
		for (int i = 0; i < canvasGroups.Length; i++)
		{
			// On the first frame hidden, offsetMin.y 0 with a rect height of 50 becomes 50. It
			// keeps rising by the current height on every frame the group stays hidden.
			if (canvasGroups [i].alpha == 0)
				_rectTransforms [i].offsetMin = new Vector2 (_rectTransforms [i].offsetMin.x, (_rectTransforms [i].rect.height + _rectTransforms [i].offsetMin.y));
			else if (canvasGroups [i].alpha != 1)
			{
				if (_rectTransforms [i].transform.position.y < contentTop)
					HideObject (canvasGroups [i], contentTop, _rectTransforms [i].rect.height + contentTop);
				else if (_rectTransforms [i].transform.position.y > contentBottom)
					HideObject (canvasGroups [i], contentBottom, contentBottom - _rectTransforms [i].rect.height);
				else
					_rectTransforms [i].offsetMin = new Vector2 (_rectTransforms [i].offsetMin.x, 0f);
			}
		}
	}

	public void HideObject (CanvasGroup inCanvasGroup, float inPosition, float inHeight)
	{
		if (inCanvasGroup.GetComponent<RectTransform> ().anchoredPosition.y > inPosition)
			inCanvasGroup.alpha = 0f;
	}
}
