using System;
using UnityEngine;

// Objects of the loaded scenes switched on by name.
public static class SceneToggle
{
	public static void EnableSceneToggle(string inToggleName, Action inOnEnabled, MonoBehaviour inRequester)
	{
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>(true))
		{
			if (t.name == inToggleName)
			{
				t.gameObject.SetActive(true);
				if (inOnEnabled != null)
					inOnEnabled();
				return;
			}
		}
	}
}
