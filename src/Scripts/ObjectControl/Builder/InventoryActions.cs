/*
 * Runs the player's rest sequences: sleeping, cycling campfire camera timelines, and finishing an
 * inventory action. Sleep raises OnGameSleep and starts SleepSequence, which advances the sky
 * clock, shows a sleep camera, puts the character back at the given pose, fades the HUD and then
 * raises OnGameWake. While the player is not sleeping, Update watches for the Use button. It
 * either plays the next campfire camera or stops them, then calls CompleteAction unless the player
 * is building. CompleteAction passes any pending ActionCompleteStats to the craft progress bar,
 * despawns the visual-only props that SpawnAttachedGameObjects placed in the "Objects" pool, and
 * clears prompts and buffered input. The two camera index fields must stay valid indices into
 * their camera lists.
 */
using System.Collections;
using System.Collections.Generic;
using TalneRex.Data;
using DarkTonic.MasterAudio;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;

public class InventoryActions : MonoBehaviour
{
    /// <summary>
    /// None (-1) means no action is running, and _currentAction starts there. Every other value
    /// selects one VisualOnlyObject array in SpawnAttachedGameObjects.
    /// </summary>
    public enum ActionType
    {
        None = -1,
        Consume,
        Cook,
        StartFire,
        CraftProjectile,
        CraftMelee,
        CraftRange,
        CraftGrapplingHook
    }

    /// <summary>
    /// A prop shown during an action, looked up by id. targetObj is the prefab spawned from the
    /// "Objects" pool. attachPoint is the name of a Player.Anchors anchor and is used only when
    /// setAsChild is true.
    /// </summary>
    [System.Serializable]
    public class VisualOnlyObject
    {
        public string id;
        public Transform targetObj;
        public string attachPoint;
        public bool setAsChild;
    }

    /// <summary>
    /// There is one array per ActionType. The lookup takes the first entry whose id matches, so a
    /// later entry with the same id is never spawned.
    /// </summary>
    [Header("Action Objects")] public VisualOnlyObject[] consumeVisualOnlyActionObjects;
    public VisualOnlyObject[] cookVisualOnlyActionObjects;
    public VisualOnlyObject[] startFireVisualOnlyActionObjects;
    public VisualOnlyObject[] craftProjectileVisualOnlyActionObjects;
    public VisualOnlyObject[] craftMeleeVisualOnlyActionObjects;
    public VisualOnlyObject[] craftRangeVisualOnlyActionObjects;
    public VisualOnlyObject[] craftGrapplingHookVisualOnlyActionObjects;

    /// <summary>
    /// SleepSequence waits fadeOutTime + fadeWait after starting the HUD fade before it hides the
    /// character. With the defaults that is 1 + 0.5 = 1.5 seconds.
    /// </summary>
    [Header("UI")] public float fadeOutTime = 1f;
    public float fadeInTime = 2f;
    public float fadeWait = 0.5f;

    public Player _player;
    /// <summary>
    /// Index into CampfireCameras of the camera played most recently. PlayCampfireCameraDefault
    /// replays it, Update checks whether it has finished, and PlayRandomCampfireCamera avoids
    /// picking it again.
    /// </summary>
    public int _lastCampfireCameraIndex;
    public List<TimelineSubTimer> _campfireCameras = new List<TimelineSubTimer>();

    public List<TimelineSubTimer> CampfireCameras
    {
        get { return _campfireCameras; }
        set { _campfireCameras = value; }
    }

    /// <summary>
    /// Selects which sleep camera StartSleepCameras turns on and which camera SleepSequence
    /// switches off and resets, so it must be a valid index into SleepCameras.
    /// </summary>
    public int _lastSleepCameraIndex;

    public List<TPCamera.ThirdPersonCameraController> _sleepCameras =
        new List<TPCamera.ThirdPersonCameraController>();

    public List<TPCamera.ThirdPersonCameraController> SleepCameras
    {
        get { return _sleepCameras; }
        set { _sleepCameras = value; }
    }

    /// <summary>
    /// While true, Update ignores the Use button. Sleep sets it before the coroutine starts, and
    /// SleepSequence clears it just before raising OnGameWake.
    /// </summary>
    public bool _sleeping;
    public bool Sleeping => _sleeping;
    public AzureSky_Controller _azureSky;
    public bool _inCampfire;
    public int _randomCampfireCamera;
    public ActionType _currentAction = ActionType.None;
    /// <summary>
    /// Pooled transforms spawned for the current action. They stay here until
    /// DespawnAttachedGameObjects returns them all and empties the list.
    /// </summary>
    public List<Transform> attachedSpawnedObjects = new List<Transform>();


    /// <summary>
    /// Finds the Player and sky controller once. Later methods use _player without null checks, so
    /// a Player must be in the scene when this runs.
    /// </summary>
    public void Awake()
    {
        _player = FindObjectOfType<Player>();
        _azureSky = FindObjectOfType<AzureSky_Controller>();
    }

    /// <summary>
    /// The setter copies the flag onto the player's camera container script so the two stay in
    /// step. Assign through the property, not the field.
    /// </summary>
    public bool InCampfire
    {
        get { return _inCampfire; }
        set
        {
            _inCampfire = value;
            _player._playerCameraContainer_Script.characterInCampfire = value;
        }
    }

    /// <summary>
    /// playerPosition and playerRotation are the pose the character is put back into during the
    /// coroutine, both through the transform and through the motor at the end.
    /// </summary>
    public void Sleep(Vector3 playerPosition, Quaternion playerRotation)
    {
        _sleeping = true;
        EventManager.Raise(EventNames.OnGameSleep);
        StartCoroutine(SleepSequence(playerPosition, playerRotation));
    }

    /// <summary>
    /// Steps in order: shift the time, fade out the background bus and show the sleep camera. One
    /// frame later, restart music, reset player state and pose, and hide the sleep camera. After 3
    /// seconds, fade the bus back in, stop the campfire cameras and fade the HUD. After fadeOutTime
    /// + fadeWait, hide the character, show prompts and wake. Two frames later, unfade and
    /// re-enable the controller.
    /// </summary>
    public IEnumerator SleepSequence(Vector3 playerPosition, Quaternion playerRotation)
    {
        var currentTimeDay = _azureSky._timeOfTheDay;
        // Night plus Noon
        _azureSky._timeOfTheDay = 1080f - 720f + currentTimeDay;

        MasterAudio.StopBusFadeIn(SoundGroupVariationNames.AudioBusNames.Background, 0,
            "SleepSequenceBackgroundLayeringSoundFade");
        StartSleepCameras();
        // The sleep camera activated in StartSleepCameras stays on until this frame ends, and is
        // switched off further down.
        yield return new WaitForEndOfFrame();

        MasterAudio.StartPlaylist(PlaylistNames.BGMPlaylist);

        _player.playerIndicator.disableForThisRoll = true;
        _player._pushingObject = false;
        _player._lastPushingObject = null;
        _player.state.ChangeState(PlayerStateType.DefaultMove);
        _player._playerInputScript.ToggleCC(true, 0);
        // The controller is disabled by StartSleepCameras at this point, so these transform writes
        // place the character directly.
        _player._playerControllerWrapper._character.transform.position = playerPosition;
        _player._playerControllerWrapper._character.transform.rotation = playerRotation;
        SleepCameras[_lastSleepCameraIndex].gameObject.SetActive(false);
        _player._playerControllerWrapper._playerController4_Script.SetPlayerMovementVariables();

        yield return new WaitForSeconds(3);
        MasterAudio.FadeBusToVolume(SoundGroupVariationNames.AudioBusNames.Background, 1f, 0.5f,
            "SleepSequenceBackgroundLayeringSoundIn");
        StopCampfireCameras();
        UIManager.Inst._inGameHUD.Fade(fadeOutTime);
        yield return new WaitForSeconds(fadeOutTime + fadeWait);

        // Move character in there bed
        _player._playerControllerWrapper._characterController.enabled = false;
        // The character controller stays disabled from here through both frame waits. It is turned
        // back on only after the motor has been given the same pose.
        SleepCameras[_lastSleepCameraIndex].transform.GetChild(0).gameObject.SetActive(false);
        _player._character.SetActive(false);
        SleepCameras[_lastSleepCameraIndex].PlayResetCameraBehavior(0, _player._character.transform.rotation, 0, 0,
            false, 0f);
        ShowActionPromptHUD();
        RemoveSleepCameraControl();
        _sleeping = false;
        EventManager.Raise(EventNames.OnGameWake);

        // Two frames pass between OnGameWake and the HUD starting to unfade.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        UIManager.Inst._inGameHUD.UnFade(fadeInTime);

        _player._playerControllerWrapper._char_CharacterMotor.Motor.SetPositionAndRotation(playerPosition,
            playerRotation);
        _player._playerControllerWrapper._characterController.enabled = true;
    }

    /// <summary>
    /// Returns the player to normal movement with input on, then replays the last campfire camera
    /// from its start.
    /// </summary>
    public void StartInCampfireAction()
    {
        _player.state.ChangeState(PlayerStateType.DefaultMove);
        _player._playerInputScript.ToggleCC(true, 0);

        PlayCampfireCameraDefault(true);
    }

    /// <summary>
    /// Stops each campfire timeline's playable graph and deactivates its object, then restores
    /// climbing and clears InCampfire through the property. With an empty list, only the flags
    /// change.
    /// </summary>
    public void StopCampfireCameras()
    {
        _player.playerIndicator.ToggleCanClimbObject(true);
        _player._cameraController.isInCampfireAction = false;
        foreach (var campfireCamera in CampfireCameras)
        {
            campfireCamera.timeline.playableGraph.Stop();
            campfireCamera.gameObject.SetActive(false);
        }

        InCampfire = false;
    }

    /// <summary>
    /// Needs a non-empty CampfireCameras list with _lastCampfireCameraIndex in range. The argument
    /// is passed to Play and decides whether the timeline restarts from the beginning.
    /// </summary>
    public void PlayCampfireCameraDefault(bool inStartFromBegining)
    {
        _player.playerIndicator.ToggleCanClimbObject(false);
        _player._cameraController.isInCampfireAction = true;
        CampfireCameras[_lastCampfireCameraIndex].Play(inStartFromBegining);
    }

    /// <summary>
    /// Passes this component to both the prompt HUD and the input script. ShowActionPromptHUD makes
    /// the matching Enable calls with the same argument.
    /// </summary>
    public void HideActionPromptHUD()
    {
        UIManager.Inst._actionPromptHUD.DisableElements(this);
        _player._playerInputScript.DisableElements(this);
    }

    public void ShowActionPromptHUD()
    {
        UIManager.Inst._actionPromptHUD.EnableElements(this);
        _player._playerInputScript.EnableElements(this);
        _player._playerControllerWrapper._playerController4_Script.SetPlayerMovementVariables();
    }

    public void RemoveSleepCameraControl()
    {
        StartCoroutine(WaitToEnableCutsceneSkip());
    }

    /// <summary>
    /// Hides the prompts, shows the selected sleep camera and resets the post-processing history on
    /// the world camera. It then empties the player state, turns input off, resets the motor and
    /// disables the character controller.
    /// </summary>
    public void StartSleepCameras()
    {
        HideActionPromptHUD();
        SleepCameras[_lastSleepCameraIndex].gameObject.SetActive(true);
        _player._cameraController._world_Camera.GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessLayer>()
            .ResetHistory();
        _player.state.ChangeState(PlayerStateType.Empty);
        _player._playerInputScript.ToggleCC(false);

        _player._playerControllerWrapper._char_CharacterMotor.ResetMotorPos();
        _player._playerControllerWrapper._characterController.enabled = false;
        _player._character.transform.rotation = _player._character.transform.rotation;
        _player._playerControllerWrapper._character.transform.position =
            _player._playerControllerWrapper._character.transform.position;
    }

    public IEnumerator WaitToEnableCutsceneSkip()
    {
        yield return new WaitForSeconds(3f);
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the pick is 0..Count-1. With one camera,
    /// index 0 replays. With several, it rerolls until the pick differs from the last one: for
    /// Count 3 and last 1, a roll of 1 is rejected and a roll of 2 is kept. With no cameras, it
    /// completes the action instead.
    /// </summary>
    public void PlayRandomCampfireCamera()
    {
        if (CampfireCameras.Count > 0)
        {
            HideActionPromptHUD();
            InCampfire = true;
            _randomCampfireCamera = UnityEngine.Random.Range(0, CampfireCameras.Count);
            if (CampfireCameras.Count > 1)
            {
                while (_randomCampfireCamera == _lastCampfireCameraIndex)
                {
                    _randomCampfireCamera = UnityEngine.Random.Range(0, CampfireCameras.Count);
                }
            }

            _lastCampfireCameraIndex = _randomCampfireCamera;
            CampfireCameras[_randomCampfireCamera].Play();
        }
        else
        {
            CompleteAction();
        }
    }

    /// <summary>
    /// In campfire mode, a Use press moves to a new random camera only once the current timeline's
    /// PlaybackTime equals TimelineSubTimer._max. Outside campfire mode, a Use press stops every
    /// camera. In both cases the press then reaches CompleteAction unless the building system is
    /// active.
    /// </summary>
    public void Update()
    {
        if (_player._masterInputManager._inputHandler.GetButtonDown(MyPlayerActions.Use.name) && _sleeping == false)
        {
            if (InCampfire)
            {
                if (CampfireCameras.Count > 0 &&
                    CampfireCameras[_lastCampfireCameraIndex].PlaybackTime == TimelineSubTimer._max)
                {
                    PlayRandomCampfireCamera();
                }
            }
            else if (CampfireCameras.Count > 0)
            {
                StopCampfireCameras();
            }

            if (_player._buildingSystem.CurrentlyBuilding == true)
            {
                return;
            }

            CompleteAction();
        }
    }

    /// <summary>
    /// What to apply when the current action ends. It is held in currentActionCompleteStats until
    /// CompleteAction hands it on and nulls it, so a second CompleteAction does not apply it again.
    /// </summary>
    public class ActionCompleteStats
    {
        public float hunger;
        public float health;
        public float exhaustion;
        public float cold;
        public bool tryEquip;
        public StaticDataType itemType;
        public SRBlueprint blueprint;
        public SRBlueprint additiveBlueprint;
        public EquipLocationType equipLocationType;
        public ObjectData equipData;
        public float craftDurabilityBonus;
        public InventorySlot inventorySlot;
        public ItemData destroyItemData;
        public System.Action<InventorySlot> useCompleteCallback;
    }

    public ActionCompleteStats currentActionCompleteStats;

    /// <summary>
    /// Each object is unparented first so the despawned instance is not left under a player anchor.
    /// Then the list is cleared.
    /// </summary>
    public void DespawnAttachedGameObjects()
    {
        foreach (var attachedObj in attachedSpawnedObjects)
        {
            attachedObj.transform.SetParent(null);

            PoolManager.Pools["Objects"].Despawn(attachedObj.transform);
        }

        attachedSpawnedObjects.Clear();
    }

    /// <summary>
    /// ActionType.None matches no case, and an id found in no entry spawns nothing. Each call
    /// appends to attachedSpawnedObjects, so repeated calls build up props until they are
    /// despawned.
    /// </summary>
    public void SpawnAttachedGameObjects(string inID, ActionType inType)
    {
        VisualOnlyObject visualOnlyActionObject = null;
        switch (inType)
        {
            case ActionType.Consume:
                foreach (var consumeVisualOnlyActionObject in consumeVisualOnlyActionObjects)
                {
                    if (inID == consumeVisualOnlyActionObject.id)
                    {
                        visualOnlyActionObject = consumeVisualOnlyActionObject;
                        break;
                    }
                }

                break;
            case ActionType.Cook:
                foreach (var cookVisualOnlyActionObject in cookVisualOnlyActionObjects)
                {
                    if (inID == cookVisualOnlyActionObject.id)
                    {
                        visualOnlyActionObject = cookVisualOnlyActionObject;
                        break;
                    }
                }

                break;
            case ActionType.StartFire:
                foreach (var startFireVisualOnlyActionObject in startFireVisualOnlyActionObjects)
                {
                    if (inID == startFireVisualOnlyActionObject.id)
                    {
                        visualOnlyActionObject = startFireVisualOnlyActionObject;
                        break;
                    }
                }

                break;
            case ActionType.CraftProjectile:
                foreach (var craftProjectileVisualOnlyActionObject in craftProjectileVisualOnlyActionObjects)
                {
                    if (inID == craftProjectileVisualOnlyActionObject.id)
                    {
                        visualOnlyActionObject = craftProjectileVisualOnlyActionObject;
                        break;
                    }
                }

                break;
            case ActionType.CraftMelee:
                foreach (var craftMeleeVisualOnlyActionObject in craftMeleeVisualOnlyActionObjects)
                {
                    if (inID == craftMeleeVisualOnlyActionObject.id)
                    {
                        visualOnlyActionObject = craftMeleeVisualOnlyActionObject;
                        break;
                    }
                }

                break;
            case ActionType.CraftRange:
                foreach (var craftRangeVisualOnlyActionObject in craftRangeVisualOnlyActionObjects)
                {
                    if (inID == craftRangeVisualOnlyActionObject.id)
                    {
                        visualOnlyActionObject = craftRangeVisualOnlyActionObject;
                        break;
                    }
                }

                break;
            case ActionType.CraftGrapplingHook:
                foreach (var craftGrapplingHookVisualOnlyActionObject in craftGrapplingHookVisualOnlyActionObjects)
                {
                    if (inID == craftGrapplingHookVisualOnlyActionObject.id)
                    {
                        visualOnlyActionObject = craftGrapplingHookVisualOnlyActionObject;
                        break;
                    }
                }

                break;
        }

        if (visualOnlyActionObject != null)
        {
            var actionObj =
                PoolManager.Pools["Objects"].Spawn(visualOnlyActionObject.targetObj, Vector3.zero, Quaternion.identity);
            if (visualOnlyActionObject.setAsChild)
            {
                var attachPoint =
                    _player._playerControllerWrapper.GetComponent<Player.Anchors>().FindAnchor(visualOnlyActionObject
                        .attachPoint);
                actionObj.transform.SetParent(attachPoint);
            }

            attachedSpawnedObjects.Add(actionObj.transform);
        }
    }

    /// <summary>
    /// Also runs when no stats are pending. In that case it only despawns props and clears prompts
    /// and input, which is how Update and PlayRandomCampfireCamera end an action.
    /// </summary>
    public void CompleteAction()
    {
        if (currentActionCompleteStats != null)
        {
            var hunger = currentActionCompleteStats.hunger;
            var health = currentActionCompleteStats.health;
            var exhaustion = currentActionCompleteStats.exhaustion;
            var cold = currentActionCompleteStats.cold;
            var tryEquip = currentActionCompleteStats.tryEquip;
            var itemType = currentActionCompleteStats.itemType;
            var blueprint = currentActionCompleteStats.blueprint;
            var additiveBlueprint = currentActionCompleteStats.additiveBlueprint;
            var equipLocationType = currentActionCompleteStats.equipLocationType;
            var equipData = currentActionCompleteStats.equipData;
            var craftDurabilityBonus = currentActionCompleteStats.craftDurabilityBonus;
            var inventorySlot = currentActionCompleteStats.inventorySlot;
            var destroyItemData = currentActionCompleteStats.destroyItemData;
            var useCompleteCallback = currentActionCompleteStats.useCompleteCallback;


            UIManager.Inst._inGameHUD._craftProgressBarHUD.CraftSuccessful(_player.gameObject, null, itemType, hunger, health,
                exhaustion,
                cold, tryEquip, "", additiveBlueprint, blueprint, equipLocationType, equipData, craftDurabilityBonus,
                inventorySlot, destroyItemData, useCompleteCallback);

            // Nulled after the hand-off so later calls skip this block.
            currentActionCompleteStats = null;
        }

        DespawnAttachedGameObjects();

        UIManager.Inst._actionPromptHUD.ClearAllPromptHUD();
        // Drops any button presses the input handler has buffered, so the press that ended the
        // action does not carry over.
        _player._masterInputManager._inputHandler.ClearCachedButtons();
    }
}
