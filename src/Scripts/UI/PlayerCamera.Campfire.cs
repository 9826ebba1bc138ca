/*
 * Adds one static setting to PlayerCamera, shared by all its instances rather than stored per
 * camera.
 */
using UnityEngine;

public partial class PlayerCamera
{
	[Tooltip("The camera's field of view while the player rests at a campfire")]
	public static float CampfireFov = 60f;
}
