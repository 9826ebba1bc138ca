/*
 * Publishes a light, by default the one on this object, as GraphicsSettings.sLight while the
 * component is enabled.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

namespace TalneRex.FX
{
	public class RegisterGraphicsLight : MonoBehaviour
	{
		public Light		targetLight;
		public bool			dynamicChange;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnEnable()
		{
			if (targetLight == null)
			{
				targetLight = gameObject.GetComponent<Light>();
			}

			GraphicsSettings.sLight = targetLight;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDisable()
		{
			// Clears the registration only if this light still holds it, so a light that
			// registered later is kept.
			if(GraphicsSettings.sLight == targetLight)
			{
				GraphicsSettings.sLight = null;
			}
		}
	}
}
