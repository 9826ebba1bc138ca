/*
 * Fades a renderer's tint alpha by the global fog's height density, recomputing it each frame from
 * the tint cached in Awake.
 */
using UnityEngine;

namespace TalneRex.FX
{
	public class LinkGlobalFogToAlpha : MonoBehaviour
	{
		public UnityStandardAssets.ImageEffects.GlobalFog _globalFog;
		public Renderer _targetRenderer;
		public Color _targetOriginal;
		
		public void Awake()
		{
			_targetOriginal = _targetRenderer.material.GetColor("_TintColor");
		}

		public void Update()
		{
			Color color = _targetOriginal;
			// Example: density 0.25 and original alpha 0.5 give (1 - 0.25) * 0.5 * 2 = 0.75.
			color.a = (1 - _globalFog.GetHeightDensityCache(_globalFog.transform.position, _globalFog.GetCameraHeight())) * _targetOriginal.a * 2;
			
			_targetRenderer.material.SetColor("_TintColor", color);
		}
	}
}
