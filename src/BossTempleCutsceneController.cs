using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TalneRex;
using TalneRex.Manager;
using TalneRex.Data;

public class BossTempleCutsceneController : TriggerOnlyByPlayer
{
	[System.Serializable]
	public class BossGodray
	{
		public bool enabled;
		public LinkBool alive;
		public string bossName;
		public GameObject godray;
		public GameObject muralArt;
		public Vector3 endCameraGodrayRotation;
		public EffectController burnEffect;
		public EffectController glowEffect;
	}
	
	[System.Serializable]
	public class SpecialInstantiation
	{
		public GameObject obj;
		public Vector3 position;
		public Vector3 rotation;
		public int bossKillCountMin;
		public int bossKillCountMax;
		
		public GameObject _instantiatedGO;
		public GameObject InstantiatedGO
		{
			get { return (_instantiatedGO); }
			set { _instantiatedGO = value; }
		}
	}
	
	public Collider trigger;
	public Transform endCamera;
	public BossGodray[] bosses;
	
	public string[] bossCutsceneAdds;
	/// <summary>
	/// Position i here pairs with position i in both bossCutsceneAdds and bossCutsceneToggles.
	/// </summary>
	[Tooltip("The index in this array relates to the index in bossCutsceneAdds, it has to be equal in size to Adds. This determines what is the max boss dead count that this add will still be added.")]
	public int[] maxDeadBossCountForAdd;
	public string[] bossCutsceneToggles;
	
	public GameObject normalTemple;
	public GameObject destroyedTemple;
	public SpecialInstantiation[] bossKillCountGOs;
	
	public string[] bossTempleCutscenes;

	public int _deadBossCount = 0;
	public int DeadBossCount
	{
		get
		{
			return (_deadBossCount);
		}
	}
	
	// Since the signpost area already has a trigger, have the BossTempleCutsceneController subscribe itself to the trigger script
	// and then disable itself after we've read how many dead bosses there are
	public void Start()
	{
		// The count is read once here so later steps can index by it.
		AssignDeadBossCount();
		this.enabled = false; // don't need to execute this anymore
	}
	
	public void ToggleTemple(int inCount)
	{
		if ((bossKillCountGOs != null) && (bossKillCountGOs.Length > 0))
		{
			for (int i = 0; i < bossKillCountGOs.Length; ++i)
			{
				SpecialInstantiation si = bossKillCountGOs[i];

				// toggle the gameObjects that shows how many bosses you've defeated
				if ((si != null) && (si.obj != null))
				{
					// Both limits are inclusive: min 1 and max 2 shows the object for counts 1 and
					// 2 only.
					bool exists = (inCount >= si.bossKillCountMin) && (inCount <= si.bossKillCountMax);
					
					if (exists) // gameobject needs instantiation
					{
						si.InstantiatedGO = UnityEngine.Object.Instantiate(si.obj, si.position, Quaternion.Euler(si.rotation));
						si.InstantiatedGO.gameObject.SetActive(true);
					}
					else // gameobject needs deletion
					{
						UnityEngine.Object.Destroy(si.InstantiatedGO);
						si.InstantiatedGO = null;
					}
				}
			}
		}
	}
	
	public void AssignDeadBossCount()
	{
		// find out how many bosses are alive
		_deadBossCount = 0;
		
		if ((bosses != null) && (bosses.Length > 0))
		{
			for (int i = 0; i < bosses.Length; ++i)
			{
				BossGodray bossGodray = bosses[i];
				
				// Disabled entries are ignored, so they never count as dead.
				if ((bossGodray != null) && (bossGodray.enabled))
				{
					if (!bossGodray.alive.Value)
					{
						_deadBossCount += 1;
					}
				}
			}
		}
	}
	
	public void EnableNextBossCutsceneTrigger()
	{
		if (this.trigger != null)
		{
			trigger.gameObject.SetActive(true);
		}
	}
	
	public override void EnterTriggerAction()
	{
		if (Player != null)
		{
			if (Player.isActiveAndEnabled)
			{
				// don't trigger anymore once all bosses are dead
				AssignDeadBossCount();
				
				int bossCount = 0;
				
				if (this.bosses != null)
				{
					for (int i = 0; i < this.bosses.Length; ++i)
					{
						if ((this.bosses[i] != null) && (this.bosses[i].enabled))
						{
							bossCount += 1;
						}
					}
				}
				
				int bossKills = _deadBossCount;
				// Only enabled entries count on either side, so with 3 enabled bosses and 3 dead
				// the cutscene is skipped.
				bool shouldCutsceneTrigger = (bossKills != bossCount);
				
				if (shouldCutsceneTrigger)
				{
					// Input is disabled and zeroed together so the player stops in place instead
					// of keeping the last movement values.
					Player.EnableInput(false);
					Player.ZeroInputValues();
					
					EnableCutscenesAdds();
					ToggleCutsceneToggles();
				}
			}
		}
	}
	
	public override void ExitTriggerAction()
	{
	}
	
	public void PlayNextBossTempleCutscene()
	{
		if ((bossTempleCutscenes != null) && (bossTempleCutscenes.Length > 0))
		{
			// Cutscene index is one less than the dead count: with 2 dead bosses
			// bossTempleCutscenes[1] plays, and with none dead nothing plays.
			int indexOfCutscene = _deadBossCount - 1;
			bool indexInRange = ((indexOfCutscene >= 0) && (indexOfCutscene < bossTempleCutscenes.Length)); 
			if (indexInRange)
			{
				string nextCutscene = bossTempleCutscenes[indexOfCutscene];
				new AddressableCount<GameObject> { resourcePath = nextCutscene }.AddReferenceAsync(CutscenePrefabLoaded, false);
			}
		}
	}
	
	public void CutscenePrefabLoaded(AddressableCount<GameObject> inAddressableCount)
	{
		// Nothing starts when the load result or the player is missing.
		if (inAddressableCount != null)
		{
			if (Player != null)
			{
				GameObject gameObjectResult = inAddressableCount.asset;
				
				StoryCutscene.Instance.StartCutscene(gameObjectResult, null, null, null, null);
			}
		}
	}
	
	public void EnableCutscenesAdds()
	{
		if ((bossCutsceneAdds != null) && (bossCutsceneAdds.Length > 0))
		{
			for (int i = 0; i < bossCutsceneAdds.Length; ++i)
			{
				// first check if the index is within range, they should be equal in size but just making sure
				bool indexInRange = (i >= 0) && (i <= (maxDeadBossCountForAdd.Length-1));
				if (indexInRange)
				{
					// check if the number of bosses defeated so far is lower than or equal to the max boss kill count.
					// this will cut off adds when they're all fully triggered on
					bool bossKillCountInRange = (_deadBossCount <= maxDeadBossCountForAdd[i]);
					if (bossKillCountInRange)
					{
						string nextAdd = bossCutsceneAdds[i];
						SceneAdd.EnableSceneAdd(nextAdd, null, this);
					}
				}
			}
		}
	}
	
	public void ToggleCutsceneToggles()
	{
		if ((bossCutsceneToggles != null) && (bossCutsceneToggles.Length > 0))
		{
			for (int i = 0; i < bossCutsceneToggles.Length; ++i)
			{
				// first check if the index is within range, they should be equal in size but just making sure
				bool indexInRange = (i >= 0) && (i <= (maxDeadBossCountForAdd.Length-1));
				if (indexInRange)
				{
					// check if the number of bosses defeated so far is lower than or equal to the max boss kill count.
					// this will cut off adds when they're all fully triggered on
					bool bossKillCountInRange = (_deadBossCount <= maxDeadBossCountForAdd[i]);
					if (bossKillCountInRange)
					{
						string nextToggle = bossCutsceneToggles[i];
						SceneToggle.EnableSceneToggle(nextToggle, null, this);
					}
				}
			}
		}
	}
	
	public void HideDeadBosses()
	{
		if ((bosses != null) && (bosses.Length > 0))
		{
			for (int i = 0; i < bosses.Length; ++i)
			{
				BossGodray bossGodray = bosses[i];
				
				if (bossGodray != null)
				{
					// This checks alive without looking at the enabled flag, unlike the counting
					// code.
					if (!bossGodray.alive.Value)
					{
						// check godray
						if (bossGodray.godray != null)
						{
							bossGodray.godray.SetActive(false);
						}
						
						// mural art
						if (bossGodray.muralArt != null)
						{
							bossGodray.muralArt.SetActive(false);
						}
					}
				}
			}
		}
	}
	
	public void FaceCameraInGodrayDirection()
	{
		if (endCamera != null)
		{
			// Relies on ShowNextBossGodray having run first, since that is the only place
			// _nextBossGodray is assigned.
			endCamera.localRotation = Quaternion.Euler(this.NextBossGodray.localEulerAngles);
		}
	}
	
	public void BurnOffLastBoss()
	{
		// Burning only happens after ShowNextBossGodray has set a next godray.
		if (this.NextBossGodray != null)
		{
			if (this._deadBossCount >= 1)
			{
				// Same index rule as the cutscenes: the boss killed last is assumed to sit at
				// position deadCount-1, so the bosses array must be ordered by kill order.
				int nextBossIndex = this._deadBossCount-1;
				if (nextBossIndex < bosses.Length)
				{
					BossGodray bossGodray = bosses[nextBossIndex];
					
					if (bossGodray != null)
					{
						if (bossGodray.burnEffect != null)
						{
							bossGodray.burnEffect.gameObject.SetActive(true);
							bossGodray.burnEffect.Play();
						}
					}
				}
			}
		}
	}
	
	public Transform NextBossGodray
	{
		get
		{
			return (_nextBossGodray);
		}
	}
	public Transform _nextBossGodray = null;
	
	public void ShowNextBossGodray()
	{
		if (this._deadBossCount >= 0)
		{
			if (this._deadBossCount < bosses.Length)
			{
				// The dead count doubles as the index of the next boss: with 3 bosses and 1 dead,
				// bosses[1] is shown, and once all are dead the index equals Length and nothing is
				// shown.
				BossGodray bossGodray = bosses[this._deadBossCount];
				
				if (bossGodray != null)
				{
					if (bossGodray.godray != null)
					{
						_nextBossGodray = bossGodray.godray.transform;
						bossGodray.godray.SetActive(true);
					}
				}
			}
		}
	}
	
	public void GlowNextBoss()
	{
		if (this._deadBossCount >= 0)
		{
			if (this._deadBossCount < bosses.Length)
			{
				BossGodray bossGodray = bosses[this._deadBossCount];
				
				if (bossGodray != null)
				{
					if (bossGodray.glowEffect != null)
					{
						bossGodray.glowEffect.gameObject.SetActive(true);
						bossGodray.glowEffect.Play();
					}
				}
			}
		}
	}
	
	public void DisplayEndGameDialog()
	{
		// demo ended! no more!
		Dialog.Show("title_bosstemple_end", "msg_bosstemple_end", false, new Actor[] {}, new DialogButtonInfo(), new DialogButtonInfo());
	}
	
	public void DisplayEndGameAndReturnToMenu()
	{
		// demo ended! no more!
		Dialog.Show("title_bosstemple_end", "msg_bosstemple_end", false, new Actor[] {}, new DialogButtonInfo(), new DialogButtonInfo());
		GameState.Instance.SetGoalPayload(0);
		GameState.Instance.LoadMainMenu();
	}
	
	public void OpenFeedback()
	{
		StartCoroutine(EndOfFrameOpenFeedback());
	}
    
	public IEnumerator EndOfFrameOpenFeedback()
	{
		yield return new WaitForEndOfFrame();
	}
	
	public void CloseFeedbackQuestion()
	{
		Player mainPlayer = Player.Instance;
		if (mainPlayer != null)
		{
			// Closes the first QuestionDlg found in the scene, only while a player instance
			// exists.
			QuestionDlg question = FindObjectOfType<QuestionDlg>();
			if (question != null)
			{
				// close the feedback question
				question.gameObject.SetActive(false);
			}
		}
	}
}
