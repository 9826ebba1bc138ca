/*
 * Moves the player into an additive scene when they walk into this trigger. The trigger guards
 * against re-entry and optionally adjusts norn stones or saves. It then fades out music and either
 * loads at once or fades the screen and audio first and defers the load. After the load it
 * repositions the player at the target scene's nearest spawn point and fades back in. The
 * post-load callback clears the re-entry guard.
 */
using UnityEngine;

using DG.Tweening;

public class SceneAdditiveLoadTrigger : MonoBehaviour
{
		public string sceneName;

	[Tooltip("Player spawn point when you come out")]
	public Transform returnSpawnPoint;

	[Tooltip("We will wait for screen to fade then load")]
	public bool enterWait;

	[Tooltip("Do we want to auto save the game after we finish loading")]
	public bool autoSave;

	[Tooltip("Also Fade out audio?")]
	public bool fadeAudio;

	[Tooltip("Use the splash screen while loading the scene?")]
	public bool useSplashScreen;

	[Tooltip("When we enter this additive scene, we will unload outdoor, like disable region loader. Usually turn this on when we are entering big scave or boss scave.")]
	public bool unloadOutdoor;

	#region Other

	[Header("Other")] // Skips a line and displays Header
	[Tooltip("Used for the Norns normal cave entrance")]
	public int saveOnEnterNornsIntValue;

	#endregion

	/// <summary>
	/// Blocks repeated trigger hits while a load is in flight; only the callback passed from
	/// EnterScene() resets it.
	/// </summary>
	public bool _entering;

	public void OnTriggerEnter(Collider col)
    {
		if (_entering)
			return;

		if(!col.CompareTag("Player"))
			return;

		_entering = true;


		EnterScene();
    }

	// Enter the additive scene and wait until it is loaded.
	public System.Collections.IEnumerator SceneAdditiveLoad(bool inUseSplashScreen, bool inDispatchChangeLocationEvent = true)
	{
		// Polls once per frame until the load callback flips the local flag. The splash choice is
		// written to the field, so it also applies to later trigger entries.
		bool loaded = false;
		useSplashScreen = inUseSplashScreen;
		EnterScene(() => loaded = true);
		while (!loaded)
			yield return null;
	}

	/// <summary>
	/// Stores the return scene, spawn point name, autosave flag and callback in the static
	/// AdditiveSceneEnter fields. This path skips the fades, music and spawn handling done by
	/// DoEnterScene.
	/// </summary>
	public void EnterScene(System.Action inPostLoad)
	{
		AdditiveSceneEnter.preLoadAction = inPostLoad;
		AdditiveSceneEnter.enterExitScene = returnSpawnPoint.GetComponentInParent<ILevelInfo>().LevelData().sceneName;
		AdditiveSceneEnter.enterSpawnPoint = returnSpawnPoint.name;
		AdditiveSceneEnter.autoSave = autoSave;

		AdditiveSceneEnter.locationName = AdditiveScene.LocationNameRemoveIndex(sceneName);

		AdditiveGameLoader.LoadAdditiveAsync(AdditiveSceneEnter.locationName);
	}

	public void EnterScene()
	{
		// A positive norn value takes precedence, so autoSave is ignored whenever it is set.
		if(saveOnEnterNornsIntValue > 0)
		{
			DifficultyStatsManager.Instance.NornStoneChanges(saveOnEnterNornsIntValue);
		}
		else if(autoSave)
		{
			GameMain.inst.StartCoroutine(TalneRex.Manager.DataManager.Instance.Save(true, true));
		}

		DoEnterScene(() => _entering = false);
	}

	public void DoEnterScene(System.Action inPostLoad)
	{
		Transform target = returnSpawnPoint.transform;
		EffectController effector = returnSpawnPoint.GetComponentInChildren<EffectController>();

		AdditiveScene additiveScene;
		AdditiveSceneEffectData effectData;

		AdditiveGameLoader.GetAdditiveScene(sceneName, out additiveScene, out effectData);

		Animator overlayFadeAnimator = GameManager.Instance.FadeAnimator;

		Weather.LightningEvents.AllowLightning = false;

		MusicManager.Inst.FadeOutMusic();

		if (fadeAudio == false)
		{
			GameManager.Instance.FadeOutImmediately();

			AdditiveGameLoader.LoadScene(target, sceneName, inPostLoad, useSplashScreen);

			// The player is repositioned and FadeIn is called only when the target scene defines
			// spawn points.
			if (0 < effectData.spawnPoints.Length)
			{
				var config = Player.Instance.playerConfiguration;

				Transform firstSpawnPoint = SpawnPoints.GetClosestSpawn(effectData.spawnPoints, target.position);

				// The name's tail from the returned index must parse as an integer, or int.Parse
				// throws. A tail of "2" fills returns[1], and an out-of-range slot is skipped but
				// Return still runs.
				int index = PribezaStringExtension.LastIndexOfINT(firstSpawnPoint.name);
				if(0 <= index)
				{
					int characterIndex = int.Parse(firstSpawnPoint.name.Substring(index)) - 1;
					if(0 <= characterIndex && characterIndex < config.returns.Length)
						config.returns[characterIndex] = firstSpawnPoint;
				}

				config.Return(true);

				GameManager.Instance.FadeIn();
			}

			if (effector)
			{
				// Do the effects
				effector.Play();
			}
		}
		else
		{
			// FadeIn is reset first so that a trigger still pending from earlier cannot win over
			// FadeOut.
			overlayFadeAnimator.ResetTrigger("FadeIn");
			overlayFadeAnimator.SetTrigger("FadeOut");

			// Ramps the listener volume linearly from 1 to 0 over 2 seconds, running alongside the
			// screen fade.
			DOVirtual.Float(1f, 0f, 2.0f, (x) => AudioListener.volume = x).SetEase(Ease.Linear);

			// These are the same load and reposition steps as the immediate branch, deferred until
			// DoFadeOut invokes them.
			System.Action action = () => 
			{
				AdditiveGameLoader.LoadScene(target, sceneName, inPostLoad, useSplashScreen);

				if (0 < effectData.spawnPoints.Length)
				{
					var config = Player.Instance.playerConfiguration;

					Transform firstSpawnPoint = SpawnPoints.GetClosestSpawn(effectData.spawnPoints, target.position);

					int index = PribezaStringExtension.LastIndexOfINT(firstSpawnPoint.name);
					if(0 <= index)
					{
						int characterIndex = int.Parse(firstSpawnPoint.name.Substring(index)) - 1;
						if(0 <= characterIndex && characterIndex < config.returns.Length)
							config.returns[characterIndex] = firstSpawnPoint;
					}

					config.Return(true);

					GameManager.Instance.FadeIn();
				}

				if (effector)
				{
					// Do the effects
					effector.Play();
				}
			};

			GameManager.Instance.CancelFadeOut();
			GameManager.Instance.DoFadeOut(action, 3, 0.5f);
		}
	}
}
