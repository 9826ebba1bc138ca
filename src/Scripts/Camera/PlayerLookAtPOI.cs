/*
 * Holds references to a music manager, a cutscene controller, a look-at camera controller and one
 * scene-reference string per creature. It tracks in _isStarted whether a point-of-interest look is
 * running: SetupPOI raises the flag and EndPOI lowers it.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Playables;

namespace TalneRex.Camera
{
	public class PlayerLookAtPOI : MonoBehaviour
	{
		public MusicManager							_musicManager;
		public BossTempleCutsceneController			_bossTempleCutsceneController;

		[Tooltip("The camera controller to use for when the player holds the look at POI button")]
		public TPCamera.ThirdPersonCameraController	lookAtPOICameraController;

		public string								satyrLookAtSceneReference;
		public string								devourerLookAtSceneReference;
		public string								boarLookAtSceneReference;
		public string								drekiLookAtSceneReference;
		public string								yetiLookAtSceneReference;
		public string								crogonLookAtSceneReference;
		public string								thrallLookAtSceneReference;
		public string								aldrnariLookAtSceneReference;

		public MusicManager.MusicClip				_currentClip;
		public bool									_isStarted;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EndPOI()
		{
			_isStarted = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetupPOI()
		{
			// The flag is set here unconditionally, and the PlayableDirector check below can only
			// set it true again, so after SetupPOI it is always true.
			_isStarted = true;
			UnityEngine.Playables.PlayableDirector playableDirector = gameObject.GetComponent<PlayableDirector>();
			
			if(playableDirector != null)
			{
				if(playableDirector.time < playableDirector.duration)
				{
					_isStarted = true;
				}
			}
		}
	}
}
