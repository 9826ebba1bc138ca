/*
 * Fades a mesh's vertex colors from one flat startColor back to the mesh's own colors over
 * animationTime seconds. OnEnable saves the original colors, paints the start color and resets the
 * clock. Update blends the colors each frame and turns the component off at the end, and that
 * makes OnDisable write the original colors back.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

namespace TalneRex.FX
{
	public class VertexColorAnimation : MonoBehaviour
	{
		public MeshFilter				targetFilter;
		public Color					startColor;
		public float					animationTime;
		public float					_currentAnimationTime;

		public Color[]				_colors;
		public Color[]				_startColors;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnEnable()
		{
			Mesh mesh = targetFilter.mesh;

			// Both arrays are filled only on the first enable and are reused on every later one.
			if (_colors == null)
			{
				_colors = new Color[mesh.vertexCount];

				for (int i = 0; i < _colors.Length; i++)
				{
					_colors[i] = targetFilter.mesh.colors[i];
				}
			}

			if (_startColors == null)
			{
				_startColors = new Color[mesh.vertexCount];

				for (int i = 0; i < _startColors.Length; i++)
				{
					_startColors[i] = startColor;
				}
			}

			_currentAnimationTime = 0;

			mesh.colors = _startColors;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDisable()
		{
			Mesh mesh = targetFilter.mesh;
			mesh.colors = _colors;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update()
		{
			Mesh mesh = targetFilter.mesh;
			Color[] colors = new Color[_colors.Length];

			// With animationTime 2 and one second elapsed this is 0.5, halfway between the start
			// color and the original color.
			float normalizedTime = _currentAnimationTime / animationTime;

			for (int i = 0; i < _colors.Length; i++)
			{
				colors[i] = Color.Lerp(_startColors[i], _colors[i], normalizedTime);
			}

			mesh.colors = colors;

			// The clock moves after the blend is written, so the frame that finds it at
			// animationTime writes the fully restored colors and then disables the component.
			if (_currentAnimationTime < animationTime)
			{
				_currentAnimationTime = Mathf.MoveTowards(_currentAnimationTime, animationTime, Time.deltaTime);
			}
			else
			{
				enabled = false;
			}
		}
	}
}
