using UnityEngine;

// The screen's damage transition object, to which a cutscene adds its disable transition.
public class UI_DamageTransition : MonoBehaviour
{
	public static UI_DamageTransition inst;

	public void Awake()
	{
		inst = this;
	}
}
