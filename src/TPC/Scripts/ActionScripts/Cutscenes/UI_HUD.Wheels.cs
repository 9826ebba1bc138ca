using UnityEngine;

// The weapon wheels of the HUD and the ammo counter of the weapon in hand.
public partial class UI_HUD
{
	public GameObject weaponWheelUIGO;
	public GameObject bowWheel;
	public GameObject _shownWheel;

	public void ShowWheel(GameObject inWheel)
	{
		if (_shownWheel != null && _shownWheel != inWheel)
			_shownWheel.SetActive(false);
		_shownWheel = inWheel;
		if (inWheel != null)
			inWheel.SetActive(true);
	}
}
