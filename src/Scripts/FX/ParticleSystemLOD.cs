/*
 * Scales a hierarchy of particle systems by level of detail. Start gathers every child renderer
 * and particle system, records each system's original maxParticles and applies the current LOD.
 * The LODIndex setter reapplies the LOD whenever the index changes. On enable the component
 * registers itself as GraphicsSettings.sParticles, and on disable or destroy it clears that slot
 * only if the slot still holds this instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;

namespace TalneRex.FX
{
	public class ParticleSystemLOD : MonoBehaviour
	{
		[Tooltip("This is the distance for each LOD. Each distance value indicates a band " +
				 "that is up to that distance; the array [10, 20, 30] describes distance bands " +
				 "from '0 to 10m', from '10m to 20m' and 'from 20m to 30m'.")]
		public float[] lodDistance;

		[Tooltip("Quality scale for each LOD. If we want to use this then the array size will be the same as lodDistance. Each quality is 0 to 1(Full quality).")]
		public float[] lodQualityScale;

		public List<ParticleSystem>			_particles;
		public List<Renderer>				_renderers;
		public List<float>					_originalEmission;
		public int							_lodIndex = 0;

		public int LODIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set
			{
				if (_lodIndex != value)
				{
					for (int i = 0; i < _renderers.Count; i++)
					{
						// Renderers stay on up to and including index lodDistance.Length, one past
						// the last band; with three distances, indices 0 to 3 render and index 4
						// hides them.
						_renderers[i].enabled = value <= lodDistance.Length;
					}

					if (lodQualityScale != null && value < lodQualityScale.Length)
				{
						for (int i = 0; i < _particles.Count && i < _originalEmission.Count; i++)
						{
							Debug.Log("_originalEmission[" + i + "]:" + _originalEmission[i]);
							ParticleSystem.MainModule particleinMain = _particles[i].main;
							// Scales from the recorded original, not the current value; an
							// original of 200 with scale 0.5 gives 100.
							particleinMain.maxParticles = (int)(_originalEmission[i] * lodQualityScale[value]);
						}
					}

					_lodIndex = value;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnEnable()
		{
			if (DebugConsole.InstanceExists)
			{
				DebugConsole.Clear();
				DebugConsole.Log("ParticleSystemsLOD: OnEnabled", this);
			}

			GraphicsSettings.sParticles    = this;
			
			// Calling Start here rebuilds the lists on every enable; Unity also calls Start once
			// after the first enable, so on that occasion it runs twice.
			Start();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Start()
		{
			if(_originalEmission == null)
			{
				_originalEmission = new List<float>();
			}

			if(_renderers == null)
			{
				_renderers = new List<Renderer>();
			}

			_renderers.Clear();
			_renderers.AddRange(GetComponentsInChildren<Renderer>(true));

			for (int i = 0; i < _renderers.Count; i++)
			{
				_renderers[i].enabled = _lodIndex <= lodDistance.Length;
			}

			if (_particles == null)
			{
				_particles = new List<ParticleSystem>();
			}

			_particles.Clear();
			_particles.AddRange(GetComponentsInChildren<ParticleSystem>(true));

			for (int i = 0; i < _particles.Count; i++)
			{
				ParticleSystem.MainModule	mainModule;

				mainModule			= _particles[i].main;
				mainModule.loop		= true;
				// Originals are recorded only for indices not seen before, so rerunning Start
				// keeps the unscaled values instead of capturing already scaled ones; this relies
				// on child order staying stable.
				if (i >= _originalEmission.Count)
				{
					_originalEmission.Add(mainModule.maxParticles);
				}

				if(lodQualityScale != null && _lodIndex < lodQualityScale.Length)
				{
					Debug.Log("_originalEmission[" + i + "]:" + _originalEmission[i]);
					mainModule.maxParticles = (int)(_originalEmission[i] * lodQualityScale[_lodIndex]);
				}

				if (!_particles[i].isPlaying)
				{
					_particles[i].gameObject.SetActive(true);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDisable()
		{
			if(GraphicsSettings.sParticles == this)
			{
				GraphicsSettings.sParticles = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDestroy()
		{
			if (GraphicsSettings.sParticles == this)
			{
				GraphicsSettings.sParticles = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RangeCheck(Vector3 inRangeCenter)
		{
			// Forces LOD 0, which only takes effect when the index is not already 0.
			LODIndex = 0;
		}
	}
}
