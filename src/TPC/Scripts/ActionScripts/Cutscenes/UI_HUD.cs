using UnityEngine;

// The in-game HUD's root object.
public partial class UI_HUD : MonoBehaviour
{
	public static UI_HUD inst;

	public void Awake()
	{
		inst = this;
	}
}
