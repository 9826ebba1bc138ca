using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using TalneRex.Utility;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace TalneRex.FX
{
	[ExecuteInEditMode]
	public class DeathMaterialAnimation : MonoBehaviour
	{
		[Serializable]
		public class AttachedEffect
		{
			public string							name;

			[MinMaxRange(0.0f, 1.0f)]
			[Tooltip("The time is in %. 0.5 means will call when the animation is half way")]
			public MinMaxRange						inRange;

			[MinMaxRange(0.0f, 1.0f)]
			[Tooltip("The time is in %. 0.5 means will call when the animation is half way")]
			public MinMaxRange						outRange;

			public int Index 
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return _index;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					_index = value;
				}
			}
			public int								_index;
		}

		// public
		[Header("Editor Only Testing")]
		[InspectorButton("Toggle Godrays", "ToggleGodrays", 200f, false)]
		public DeathMaterialSequencer					editorDeathMaterialSequencer;
		[InspectorButton("Record Godrays", "RecordGodrays", 200f, false)]
		public string									deathMaterialAnimationName;
		[InspectorButton("Shift All Ranges", "ShiftAllRanges", 200f, false)]
		public float									shiftAllRangesAmount;

		public GameObject[]								_editorAttachedGodrays;

		[Header("Death Material Animation")]
		public string									characterSceneReference;
		public DeathMaterialSequencer					deathMaterialSequencer;
		public UnityEngine.Playables.PlayableDirector	playableDirector;
		[Tooltip("If set below one the start time of all things will be shifted to an earlier normalized time(i.e. 0.5 means everything starts in half the time than at 1). That time is calculated by multiplying it by this number.")]
		public float									effectStartTimeScale;
		public AttachedEffect[]							attachedEffects;

		[MinMaxRange(0.0f, 1.0f)]
		[Tooltip("The time is in %. 0.5 means will call when the animation is half way")]
		public MinMaxRange								tattooGlowInRange;
		public float									tattooGlowMaxBrightness;
		[MinMaxRange(0.0f, 1.0f)]
		[Tooltip("The time is in %. 0.5 means will call when the animation is half way")]
		public MinMaxRange								bodyGlowInRange;
		public float									bodyGlowMaxBrightness;

		public float									neoFurStartShellCount;
		[MinMaxRange(0.0f, 1.0f)]
		[Tooltip("The time is in %. 0.5 means will call when the animation is half way")]
		public MinMaxRange								neoFurFadeOut;

		[MinMaxRange(0.0f, 1.0f)]
		[Tooltip("The time is in %. 0.5 means will call when the animation is half way")]
		public MinMaxRange								tattooGlowOutRange;
		[MinMaxRange(0.0f, 1.0f)]
		[Tooltip("The time is in %. 0.5 means will call when the animation is half way")]
		public MinMaxRange								bodyGlowOutRange;

		[Tooltip("If this is true the non glow material will be removed at the normalized time below, note: the material can't be put back once removed. So only do this on bosses.")]
		public bool										removeNonGlowMaterial;
		[Tooltip("This will be when the renderers other materials beside glow turn off, probably when the glow is at its brightest")]
		[Range(0.0f, 1.0f)]
		public float									hideOriginalRendererNormalizedTime;
		[Tooltip("When hiding the character also hide the attached objects. i.e. Pullswitches, GrapplingHook Spots")]
		public bool										disableChildRenderers;
		public bool										_originalHidden;

		[Tooltip("If true when the normalized time is reached the character will disable. Useful for bosses, minions will auto despawn themselves.")]
		public bool										disableCharacter;
		[Range(0.0f, 1.0f)]
		public float									disableCharacterNormalizedTime;
		public bool										_characterHidden;

		[Tooltip("If true will perform the same actions that on state exit will")]
		public bool										forceEarlyCleanUp;
		[Range(0.0f, 1.0f)]
		public float									earlyCleanUpNormalizedTime;
		public bool										_hasCleanedUp;

		public DeathMaterialSequencer					_deathMaterialSequencer;
		public Character								_character;
		public bool										_isPlaying;
		public bool										_spawnedEditorGodrays;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShiftAllRanges()
		{
			for(int i = 0; i < attachedEffects.Length; i++)
			{
				AttachedEffect attachedEffect = attachedEffects[i];
				attachedEffect.inRange.rangeStart = Mathf.Clamp(attachedEffect.inRange.rangeStart - shiftAllRangesAmount, 0, 1);
				attachedEffect.inRange.rangeEnd = Mathf.Clamp(attachedEffect.inRange.rangeEnd - shiftAllRangesAmount, 0, 1);
				attachedEffect.outRange.rangeStart = Mathf.Clamp(attachedEffect.outRange.rangeStart - shiftAllRangesAmount, 0, 1);
				attachedEffect.outRange.rangeEnd = Mathf.Clamp(attachedEffect.outRange.rangeEnd - shiftAllRangesAmount, 0, 1);
			}

			tattooGlowInRange.rangeStart = Mathf.Clamp(tattooGlowInRange.rangeStart - shiftAllRangesAmount, 0, 1);
			tattooGlowInRange.rangeEnd = Mathf.Clamp(tattooGlowInRange.rangeEnd- shiftAllRangesAmount, 0, 1);
			bodyGlowInRange.rangeStart = Mathf.Clamp(bodyGlowInRange.rangeStart- shiftAllRangesAmount, 0, 1);
			bodyGlowInRange.rangeEnd = Mathf.Clamp(bodyGlowInRange.rangeEnd- shiftAllRangesAmount, 0, 1);
			neoFurFadeOut.rangeStart = Mathf.Clamp(neoFurFadeOut.rangeStart- shiftAllRangesAmount, 0, 1);
			neoFurFadeOut.rangeEnd = Mathf.Clamp(neoFurFadeOut.rangeEnd- shiftAllRangesAmount, 0, 1);
			tattooGlowOutRange.rangeStart = Mathf.Clamp(tattooGlowOutRange.rangeStart- shiftAllRangesAmount, 0, 1);
			tattooGlowOutRange.rangeEnd = Mathf.Clamp(tattooGlowOutRange.rangeEnd- shiftAllRangesAmount, 0, 1);
			bodyGlowOutRange.rangeStart = Mathf.Clamp(bodyGlowOutRange.rangeStart- shiftAllRangesAmount, 0, 1);
			bodyGlowOutRange.rangeEnd = Mathf.Clamp(bodyGlowOutRange.rangeEnd- shiftAllRangesAmount, 0, 1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Play()
		{
			playableDirector.time				= 0.0f;
			playableDirector.initialTime		= 0.0f;
			playableDirector.timeUpdateMode		= UnityEngine.Playables.DirectorUpdateMode.UnscaledGameTime;
			_deathMaterialSequencer				= Instantiate(deathMaterialSequencer.gameObject).GetComponent<DeathMaterialSequencer>();
			deathMaterialSequencer.enabled		= false;
			_deathMaterialSequencer.onComplete	+= Stop;
			_deathMaterialSequencer.Play(this, gameObject.GetComponentInParent<Character>());
			_isPlaying = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RecordGodrays()
		{
			if(string.IsNullOrEmpty(deathMaterialAnimationName))
			{
				Debug.LogError("DeathMaterialAnimation.RecordGodrays: Missing DeathMaterialAnimationName can't save godray positions");
				return;
			}

			for(int i = 0; i < attachedEffects.Length; i++)
			{
				GlowEffect.DeathGodRayLocus deathGodray		= new GlowEffect.DeathGodRayLocus();
				GodrayAnchor				godrayAnchor	= _editorAttachedGodrays[i].GetComponent<GodrayAnchor>();

				deathGodray.name							= deathMaterialAnimationName;
				deathGodray.transform.parentName			= godrayAnchor.transform.parent.name;
				deathGodray.transform.localPosition			= godrayAnchor.transform.localPosition;
				deathGodray.transform.localRotation			= godrayAnchor.transform.localRotation;
				deathGodray.transform.localScale			= godrayAnchor.transform.localScale;
				deathGodray.startTime						= Mathf.RoundToInt(attachedEffects[i].inRange.rangeStart * 100.0f) * 0.01f;
				deathGodray.endTime							= Mathf.RoundToInt(attachedEffects[i].outRange.rangeStart * 100.0f) * 0.01f;

				Array.Resize(ref GlowEffect.s_Instance.targetedDeathGodrays, GlowEffect.s_Instance.targetedDeathGodrays.Length + 1);
				GlowEffect.s_Instance.targetedDeathGodrays[GlowEffect.s_Instance.targetedDeathGodrays.Length - 1] = deathGodray;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ToggleGodrays()
		{
			_spawnedEditorGodrays = !_spawnedEditorGodrays;

			deathMaterialSequencer.enabled = _spawnedEditorGodrays == false;

			if
			(
				_spawnedEditorGodrays == false
				&&
				deathMaterialSequencer._justDeathMaterialAnimation == null
			)
			{
				return;
			}
 
			if(_spawnedEditorGodrays)
			{
				if(_editorAttachedGodrays == null || _editorAttachedGodrays.Length == 0)
				{
					_editorAttachedGodrays = new GameObject[attachedEffects.Length];
					for(int i = 0; i < attachedEffects.Length; i++)
					{
						GameObject godray = Instantiate(deathMaterialSequencer.editorGodray);
						_editorAttachedGodrays[i] = godray;
						godray.name = attachedEffects[i].name;

						godray.hideFlags = HideFlags.None;
					}
				}

#if UNITY_EDITOR
				EditorApplication.update -= UpdateEditorOnly;
				EditorApplication.update += UpdateEditorOnly;
#endif
				SpawnGodrays();
			}
			else
			{
				if (_editorAttachedGodrays != null)
				{
#if UNITY_EDITOR
					Selection.objects = _editorAttachedGodrays;
					EditorApplication.ExecuteMenuItem("Edit/Delete");
#endif
					_editorAttachedGodrays = null;
				}

#if UNITY_EDITOR
				EditorApplication.update -= UpdateEditorOnly;
#endif

				foreach(UnityEngine.Object unityEngineObject in deathMaterialSequencer.serializableObject._deathMaterialVariations)
				{
					foreach(Material material in ((GameObject)unityEngineObject).GetComponent<Renderer>().sharedMaterials)
					{
						material.SetFloat("_GlowBlend", 0.0f);
						material.SetFloat("_Brightness", 1.0f);
						material.SetFloat("_NeoFurLength", 0.0f);
						material.SetFloat("_NeoFurTransparency", 1.0f);
					}
				}

				deathMaterialSequencer._serializableObjectInstance.gameObject.SetActive(false);
				deathMaterialSequencer._serializableObjectInstance = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SpawnGodrays()
		{
			if(_editorAttachedGodrays == null || _editorAttachedGodrays.Length == 0)
			{
				return;
			}

			deathMaterialSequencer.playableDirector.initialTime = playableDirector.time;
			Array.Resize(ref _editorAttachedGodrays, attachedEffects.Length);

			for (int i = 0; i < attachedEffects.Length; i++)
			{
				if (_editorAttachedGodrays[i] != null)
				{
					continue;
				}
				GameObject godray = Instantiate(deathMaterialSequencer.editorGodray);
				_editorAttachedGodrays[i] = godray;
				godray.name = attachedEffects[i].name;

				godray.hideFlags = HideFlags.None;
			}

			deathMaterialSequencer.Play(this, gameObject.GetComponentInParent<Character>(), true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DespawnGodrays()
		{
			if (_editorAttachedGodrays != null)
			{
#if UNITY_EDITOR
				for (int i = 0; i < attachedEffects.Length; i++)
				{
					Undo.DestroyObjectImmediate(_editorAttachedGodrays[i]);
				}
#endif

				_editorAttachedGodrays = null;
				deathMaterialSequencer.Stop();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateEditorOnly()
		{
			if(deathMaterialSequencer._deathMaterialMaterials == null)
			{
				ToggleGodrays();
				return;
			}

			if (_editorAttachedGodrays == null || _editorAttachedGodrays.Length == 0)
			{
				return;
			}

			for (int i = 0; i < attachedEffects.Length; i++)
			{
				if (_editorAttachedGodrays[i] == null)
				{
					continue;
				}
				GlowEffect.s_Instance.targetedDeathGodrays[i] = new GlowEffect.DeathGodRayLocus();
				GlowEffect.s_Instance.targetedDeathGodrays[i].transform.position = _editorAttachedGodrays[i].transform.position;
				GlowEffect.s_Instance.targetedDeathGodrays[i].transform.rotation = _editorAttachedGodrays[i].transform.rotation;
				GlowEffect.s_Instance.targetedDeathGodrays[i].transform.localScale = _editorAttachedGodrays[i].transform.lossyScale;
				GlowEffect.s_Instance.targetedDeathGodrays[i].transform.parentName = "Editor";
				GlowEffect.s_Instance.targetedDeathGodrays[i].startTime = attachedEffects[i].inRange.rangeStart;
				GlowEffect.s_Instance.targetedDeathGodrays[i].endTime = attachedEffects[i].inRange.rangeEnd;
				GlowEffect.s_Instance.targetedDeathGodrays[i].name = attachedEffects[i].name;
			}

			deathMaterialSequencer._deathMaterialMaterials._neoFurStartShellCount	= neoFurStartShellCount;
			deathMaterialSequencer._deathMaterialMaterials._glowInRange				= tattooGlowInRange;
			deathMaterialSequencer._deathMaterialMaterials._glowMaxBrightness		= tattooGlowMaxBrightness;
			deathMaterialSequencer._deathMaterialMaterials._bodyGlowInRange			= bodyGlowInRange;
			deathMaterialSequencer._deathMaterialMaterials._bodyGlowMaxBrightness	= bodyGlowMaxBrightness;
			deathMaterialSequencer._deathMaterialMaterials._neoFurFadeOut			= neoFurFadeOut;
			deathMaterialSequencer._deathMaterialMaterials._glowOutRange			= tattooGlowOutRange;
			deathMaterialSequencer._deathMaterialMaterials._bodyGlowOutRange		= bodyGlowOutRange;
			deathMaterialSequencer._deathMaterialMaterials.removeNonGlowMaterial    = removeNonGlowMaterial;
			deathMaterialSequencer._deathMaterialMaterials.hideOriginalRendererNormalizedTime = hideOriginalRendererNormalizedTime;
			deathMaterialSequencer._deathMaterialMaterials.disableChildRenderers = disableChildRenderers;
			deathMaterialSequencer._justDeathMaterialAnimation						= this;
			deathMaterialSequencer.characterReference								= gameObject.GetComponentInParent<Character>();

			float updateTime = (float)(playableDirector.time / playableDirector.duration);

			if (GlowEffect.s_Instance.targetedDeathGodrays.Length > attachedEffects.Length)
			{
				Array.Resize(ref GlowEffect.s_Instance.targetedDeathGodrays, attachedEffects.Length);
			}

			for (int i = 0; i < _editorAttachedGodrays.Length; i++)
			{
				GlowEffect.DeathGodRayLocus deathGodRayLocus = GlowEffect.s_Instance.targetedDeathGodrays[i];

				if (_editorAttachedGodrays[i] != null && updateTime > deathGodRayLocus.startTime.Lerp(deathGodRayLocus.endTime, deathMaterialSequencer.playableDirector.time))
				{
					UnityEngine.Object.DestroyImmediate(_editorAttachedGodrays[i]);
					_editorAttachedGodrays[i] = null;
				}
			}

			deathMaterialSequencer.playableDirector.time = playableDirector.time;
		}

		#region StateMachine
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update()
		{
			if (_deathMaterialSequencer != null)
			{
				float deathMaterialAnimationScale = Time.timeScale;
				if (_deathMaterialSequencer.unscaledGameTime > 0)
				{
					deathMaterialAnimationScale = 1.0f;
				}

				if (disableCharacter)
				{
					if(_characterHidden == false)
					{
						if ((effectStartTimeScale == 1.0f && playableDirector.time >= disableCharacterNormalizedTime * playableDirector.duration) || effectStartTimeScale != 1.0f && playableDirector.time >= disableCharacterNormalizedTime * effectStartTimeScale * playableDirector.duration)
						{
							if(_character.poseOnDeathSerializer.poseAssetWrapper != null)
							{
								_character.poseOnDeathSerializer.Run();
							}

							_character.gameObject.SetActive(false);
							_character.poseOnDeathSerializer.enabled = false;
							_characterHidden = true;
						}
					}
				}

				if (GlowEffect.s_Instance.targetedDeathGodrays.Length > attachedEffects.Length)
				{
					Array.Resize(ref GlowEffect.s_Instance.targetedDeathGodrays, attachedEffects.Length);
				}

				for (int i = 0; i < attachedEffects.Length; i++)
				{
					if(attachedEffects[i].inRange.rangeStart >= 0.2f)
					{
						GlowEffect.s_Instance.targetedDeathGodrays[i].idleFadeIn.duration *= deathMaterialAnimationScale;
					}
					else
					{
						GlowEffect.s_Instance.targetedDeathGodrays[i].idleFadeIn.duration = playableDirector.duration * (1.0f / deathMaterialAnimationScale);
					}

					if(attachedEffects[i].outRange.rangeStart >= 0.2f)
					{
						GlowEffect.s_Instance.targetedDeathGodrays[i].idleFadeOut.duration *= deathMaterialAnimationScale;
					}
					else
					{
						GlowEffect.s_Instance.targetedDeathGodrays[i].idleFadeOut.duration = playableDirector.duration * (1.0f / deathMaterialAnimationScale);
					}	
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Stop()
		{
			if(deathMaterialSequencer != null)
			{
				deathMaterialSequencer.Stop();
			}

			if(disableCharacter)
			{
				_character.gameObject.SetActive(false);
			}

			_isPlaying = false;
		}	
		#endregion
	}
}
