using UnityEngine;

namespace TalneRex.Data.StaticDataEditor
{
	// The mouse pointer in the world: each frame, what the ray from the main camera through the pointer hits.
	public class Mouse : MonoBehaviour
	{
		public static Mouse Instance => SingletonManager.Get<Mouse>();

		public RaycastHit _rayHit;

		public void Update()
		{
			UnityEngine.Camera camera = UnityEngine.Camera.main;
			// A miss still rewrites _rayHit, since an out argument is always assigned; with no
			// main camera, the last hit is kept.
			if (camera != null)
				Physics.Raycast(camera.ScreenPointToRay(UnityEngine.Input.mousePosition), out _rayHit);
		}
	}
}
