/*
 * Runs in-game play each frame and carries out teleports. EnterMode caches the game and UI
 * managers and starts a coroutine that opens the HUD once the splash screen is gone. Update counts
 * autosave time, handles the lock-on hold button and the look-at-POI toggle, resets the sail on
 * timers, prunes the region-loader wait list and streams the world around the player, then calls
 * ProcessPlayerInput, which turns axes and buttons into the player's input stick and hot swap
 * handling. TeleportWaitRegionLoader fades out and then runs WaitForRegionLoader, which waits on
 * scene loading, re-wears the cached wearable, places the player through nav mesh lookups, and
 * fades back in.
 */
using UnityEngine;
using System.Collections;
using TalneRex.Manager;
using TalneRex.Utility;
using System.Collections.Generic;
using System.Linq;
using TalneRex.Data;
using TPCamera;
using UnityEngine.EventSystems;
using System;
using UnityEngine.AI;
using UnityEngine.Rendering;
using TalneRex;
using MotionDataStore = TalneRex.MotionDataStore;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;

public class InGameMode : GameMode
{
    /// <summary>
    /// Filled by EnterMode from Camera.main, as tpc is from the first ThirdPersonCamera found.
    /// </summary>
    public Camera mainCamera;
    public ThirdPersonCamera tpc;
    public GameMain _gameMain;
    public UIManager _uiManager;
    public Player _player;
    public bool _pauseMenu = false;
    /// <summary>
    /// Movement input written by ProcessPlayerInput: x is horizontal, z is vertical and y stays 0.
    /// HoldToHotSwap reads x later in the same call to step the hot swap selection.
    /// </summary>
    public Vector3 m_moveDirection;
    public Controls _controls;
    public float _equipLastFrame = 0f;
    public PlayerData _playerData;
    /// <summary>
    /// Seconds the stick has stayed inside the lowClampAxis dead zone with no sail-capable
    /// equipment; Update resets the sail position when it reaches 5.
    /// </summary>
    public float _sailClothInputBufferCurrentTime;
    public float _repeatDelay = 0;
    public float _curRepeatDelayTimer = 0;

    public bool _aimNeedsRelease = false;

    public Player MainPlayer {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get {
            return _player;
        }
    }
    
    public bool PauseMenu {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get {
            return _pauseMenu;
        }
    }
    
    [Tooltip("How many seconds we want to cache the climb jump action. So we can press climb jump first then the direction")]
    public float climbJumpCacheTimer = 0.5f;
    public int _testClimbPromptFrame = 0;

    public float ClimbJumpCacheCountdown {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set {
            _climbJumpCacheCountdown = value;
        }
    }
    
    public float _climbJumpCacheCountdown = 0f;

    /// <summary>
    /// WaitForRegionLoader polls this every frame, so whatever sets it true must set it back to
    /// false, or a teleport never finishes.
    /// </summary>
    public bool _additiveSceneLoadInProgress = false;

    public List<PlayerSpawn> _spawnLocation = new List<PlayerSpawn>();
    public SECTR_RegionLoader _regionLoader;
    
    /// <summary>
    /// Gates TogglePause and is also what AllowOpenInventory returns.
    /// </summary>
    public bool _allowPauseMenu;
    public float _delayedAllowPauseMenu;
    public bool _blockMouseInput;

    public bool AdditiveSceneLoadInProgress {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return _additiveSceneLoadInProgress; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { _additiveSceneLoadInProgress = value; }
    }

    public SECTR_RegionLoader RegionLoader {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return _regionLoader; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { _regionLoader = value; }
    }

    public bool AllowPauseMenu {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return _allowPauseMenu; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { _allowPauseMenu = value; }
    }

    public float DelayedAllowPauseMenu {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { _delayedAllowPauseMenu = value; }
    }

    public bool BlockMouseInput {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return _blockMouseInput; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { _blockMouseInput = value; }
    }
    
    public AdditiveScene _additiveScene;
    public bool OpenWorld { get { return _additiveScene == null; } } // In the open world while no additive scene (a cave) is in.

    public AdditiveScene AdditiveScene {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return _additiveScene; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { _additiveScene = value; }
    }

    /// <summary>
    /// Returns the pause-menu flag, so the inventory may open exactly when the pause menu may.
    /// </summary>
    public bool AllowOpenInventory {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return _allowPauseMenu; }
    }
    
    public UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<SceneInstance> _asyncAdditiveSceneRequest;

    /// <summary>
    /// Seconds each equip input has been held. Each is passed into HoldToHotSwap and replaced by
    /// its return value on every ProcessPlayerInput pass, and is 0 once released.
    /// </summary>
    public float _hotSwapMeleeHoldTime;
    public float _hotSwapRangeHoldTime;
    public float _hotSwapGrapplingHookHoldTime;
    /// <summary>
    /// Horizontal move input as of the last HoldToHotSwap call whose button was down. A stick held
    /// to one side therefore moves the selection only once until it returns to exactly 0.
    /// </summary>
    public float _hotSwapMove;

    // How long the equip input (the button named as its action) has been held: held for the hot swap menu's hold time, it opens
    // the hot swap for its tab, whose selection each push of the move input to a side moves by one; once the input is let go
    // it ends, and the player switches to the weapon selected. Let go sooner, the player just switches to the tab's kind of weapon.
    public float HoldToHotSwap(ActionType inEquip, float inHeldTime, InventoryTabType inTab) {
        if (Input.GetButton(inEquip.ToString())) {
            // The held time grows by frame time only while the button is down.
            float held = inHeldTime + Time.deltaTime;
            // Opens the menu only on the frame the hold crosses the threshold. With
            // holdToActiveTime 0.3, held times of 0.28 then 0.31 start it once, and later frames
            // fail the first test. The else means the crossing frame never also moves the
            // selection.
            if (inHeldTime < _uiManager.HotSwapMenu.holdToActiveTime && held >= _uiManager.HotSwapMenu.holdToActiveTime)
                _uiManager.HotSwapMenu.StartHotSwap(inTab);
            else if (_uiManager.HotSwapMenu.Active && m_moveDirection.x != 0f && _hotSwapMove == 0f) {
                // A push to the right adds 1 to the selected index and a push to the left
                // subtracts 1.
                _uiManager.HotSwapMenu.ChangeSelectedIndex(m_moveDirection.x > 0f ? 1 : -1);
                _uiManager.HotSwapMenu.UpdateSelectedIndex();
            }
            _hotSwapMove = m_moveDirection.x;
            return held;
        }

        // Reached only on frames the button is up. A held time above 0 means it was down last
        // frame, and returning 0 makes this branch run once per release.
        if (inHeldTime > 0f && _uiManager.HotSwapMenu.Active) {
            _uiManager.HotSwapMenu.EndHotSwap();
            // A release after the menu opened ends it and switches to the selected weapon. A
            // shorter press only tweens to the tab's equipment.
            _player.SwitchToSelectedWeapon(inTab);
        }
        else if (inHeldTime > 0f)
            _player.TweenWeaponSwitch(Player.AttackEquipmentOf(inTab));
        return 0f;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void EnterMode() {
        _gameMain = GameMain.inst;
        _uiManager = _gameMain._uiManager;
        tpc = FindObjectOfType<ThirdPersonCamera>();
        mainCamera = Camera.main;
        // The HUD is opened by this coroutine once the splash screen has finished, not here.
        StartCoroutine(WaitToEnableHUD());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnSceneAboutToLoad(GameScene inCurrent, GameScene inNew) {
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnSceneLoaded(GameScene inJustLoaded) {
    }
    
    // Wait for the region loader to be done before changing the location name.
    public List<BaseCount> _extraWaitForRegionLoader = new List<BaseCount>();

    /// <summary>
    /// Entries stay until their IsDone is true. A cave teleport in WaitForRegionLoader does not
    /// fade back in until the list is empty.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void AddExtraWaitForRegionLoader(BaseCount inBaseCount) {
        _extraWaitForRegionLoader.Add(inBaseCount);
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ExitMode() {
        // Closes the HUD that EnterMode's coroutine opened.
        _uiManager.InGameHUD.Close(false, true);
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void TeleportWaitRegionLoader(bool inUseSplashScreen, bool inPlayerUseNewLocation, Vector3 inNewLocation, Quaternion inNewRotation, SceneAdditiveLoadTrigger inCav, Action inPostLoad = null) {
        // The region wait starts only from the fade-out's post-load callback, and passes
        // inChangeLocationName as false. The caller's inPostLoad is handed on and runs only after
        // the later fade back in.
        _gameMain.FadeOut(inUseTitleName: false, inLocationText: "Loading", inInFadeOut: 0.25f, inFadeTime: 0.5f, inOutFadeTime: 0.5f, inPostLoad: new Action(() =>
        {
            StartCoroutine(WaitForRegionLoader(inPlayerUseNewLocation, inNewLocation, inNewRotation, inCav, inChangeLocationName: false, inPostLoad: inPostLoad));
        }));
    }

    public bool UseCustomFading {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set { 
            _useCustomFading = value; 
        }
    }
    public bool _useCustomFading;
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerator WaitForRegionLoader(bool inPlayerUseNewLocation, Vector3 inNewLocation, Quaternion inNewRotation, SceneAdditiveLoadTrigger inCave, bool inChangeLocationName, Action inPostLoad = null) {
        // FindObjectOfType with true also finds a region loader on an inactive object.
        _regionLoader = FindObjectOfType<SECTR_RegionLoader>(true);
        
        // Cached in a local because the lambdas below capture it.
        var mainPlayer = MainPlayer;

        // Small delay to prevent not detecting region loader request when pause menu disappears and for the swanky ui transition.
        {
            int index = 0;

            while (index < 5) {
                yield return new WaitForEndOfFrame();
                index++;
            }
        }

        // Wait for the additive scene loader to be done
        while (AdditiveSceneLoadInProgress == true) {
            yield return new WaitForEndOfFrame();
        }

        var playerWearable = TalneRex.GameSave.Instance.PlayerEquipmentSettings.inCachedPlayerWearable;
        bool validPlayerWearable = TalneRex.PlayerWearableCache.Instance.Find(playerWearable) != null;
        // Starts true when no wearable is found in the cache, so the wait below ends at once.
        // Otherwise only the WearWearable callback sets it.
        bool wearableDone = validPlayerWearable == false;
        // Swap Wearable.
        
        if (validPlayerWearable) {
            // WearWearable runs as its own coroutine. Its callback initialises ability states
            // again after the wear is complete, on top of the immediate initialisation below.
            StartCoroutine(mainPlayer.WearWearable(playerWearable, true, inForceFullChange: true, inCallback: () => {
                mainPlayer.InitAbilityStates(PlayerEquipmentState.BindCurrent.Clone());
                wearableDone = true;
            }));
        }
        
        mainPlayer.InitAbilityStates(PlayerEquipmentState.BindCurrent.Clone());
        
        // Our player wearables might not have been initialised, wait for it be done.
        while (wearableDone == false) {
            yield return new WaitForEndOfFrame();
        }

        // The cast yields null for any other hook type, which skips the cancelling.
        GrapplingHook grapplingHook = MainPlayer.CurrentGrapplingHook as GrapplingHook;
        
        // Try to cancel/end the various states.
        if (grapplingHook != null) {
            // Only the ShootingTowards and Moving states are cancelled; a hook in any other state
            // is left as it is.
            if (grapplingHook.GrapplingHookState == GrapplingHook.State.ShootingTowards) {
                grapplingHook.CancelTowards();
            } else if (grapplingHook.GrapplingHookState == GrapplingHook.State.Moving) {
                grapplingHook.CancelMove();
            }
        }

        if (inCave != null) {
            // Yielding on the started coroutine makes this routine wait until the cave's additive
            // load completes.
            yield return StartCoroutine(inCave.SceneAdditiveLoad(false, inDispatchChangeLocationEvent: inChangeLocationName));
        } else {
            while (AdditiveSceneLoadInProgress == true) {
                yield return new WaitForEndOfFrame();
            }
        }

        {
            // A second five-frame wait follows the scene load, before the first move.
            int index = 0;

            while (index < 5) {
                yield return new WaitForEndOfFrame();
                index++;
            }
        }

        bool moveRequestDone = false;
        // The callback runs on failure too. inRes is then still used for the move, and only the
        // log line differs.
        IEnumerator moveRequest = NavMeshRegistry.Instance.WaitClosestValidDestinationRoutine(inNewLocation, inError: 1f, inCallback: (bool inSuccess, Vector3 inRes) => {
            if (inSuccess == false) {
                Debug.LogError($"Not able to move player to position. {inNewLocation}");
            }else {
                Debug.Log($"Teleporting player to position. {inNewLocation} / {inRes}");
            }
            
            // Only x and z come from the nav mesh; the requested height is kept. Requesting (10,
            // 50, 20) with a result of (10.4, 48, 19.8) moves to (10.4, 50, 19.8).
            inRes.y = inNewLocation.y;
            // The postfix is the only place moveRequestDone becomes true, so the loop below waits
            // until AgentMoveTo reports completion.
            MainPlayer.AgentMoveTo(inRes, inNewRotation, inPlayerUseNewLocation, inPostFix: () => { moveRequestDone = true; mainPlayer.SetWearableBlur(0.5f); });
        });
        StartCoroutine(moveRequest);
        
        while (moveRequestDone == false) {
            yield return new WaitForEndOfFrame();
        }
        
        if (inCave != null) {
            // Start point is 1 unit above the player's feet, or 1.5 when not in agent mode, with
            // the facing flattened to the horizontal plane.
            Vector3 playerPosition = mainPlayer.transform.position + new Vector3(0, 1.0f, 0);
            Vector3 playerDirection = mainPlayer.transform.forward;
            playerDirection.y = 0;

            Vector3 cavePosition = inCave.transform.position;

            if (mainPlayer.PhysicsCharacter.AgentMode == false) {
                playerPosition = mainPlayer.transform.position + new Vector3(0, 1.5f, 0);
            }
            
            // Cache it
            Vector3 unmodifiedPlayerPosition = playerPosition;

            if (playerDirection == Vector3.zero) {
                // When the player faces straight up or down, the flattened forward is zero, so the
                // direction from the cave to the player is used instead.
                playerDirection = mainPlayer.transform.position - cavePosition;
                playerDirection.y = 0;
            }
            
            // The distance along the facing from the cave to the player. The magnitude ignores
            // sign, so a player behind the cave is measured the same way.
            Vector3 projectedPlayerDirection = Vector3.Project(playerPosition - cavePosition, playerDirection);

            // Aim towards forward
            inCave.transform.rotation = Quaternion.LookRotation(playerDirection);

            // The offsets are multiples of playerDirection, whose length is 1 only when the player
            // faces level. At a distance of 3 the player goes 5.5 behind the cave and the cave is
            // turned to face away. At 20 the player goes 11.5 behind with the cave facing along
            // the facing. From 5 to 15 the player goes to the cave's own position.
            if (projectedPlayerDirection.magnitude < 5f) {
                Vector3 tempPosition = cavePosition - playerDirection * 5.5f;
                
                // Aim away from forward
                inCave.transform.rotation = Quaternion.LookRotation(-playerDirection);
                playerPosition = tempPosition;
            }else {
                if (projectedPlayerDirection.magnitude > 15) {
                    Vector3 tempPosition = cavePosition - playerDirection * 11.5f;
                    playerPosition = tempPosition;
                }else {
                    playerPosition = cavePosition;
                }
            }
            
            // Keep the vertical offset when not in agent mode, so it can stay in the air.
            if (mainPlayer.PhysicsCharacter.AgentMode == false) {
                playerPosition.y = unmodifiedPlayerPosition.y;  
            }
            
            // True when the cached wearable is found, the same test used for validPlayerWearable
            // above.
            bool wearableHack = PlayerWearableCache.Instance.Find(TalneRex.GameSave.Instance.PlayerEquipmentSettings.inCachedPlayerWearable) != null;
            
            // This nav lookup is not yielded on, so the steps below do not wait for this move. The
            // search tolerance is 5 units instead of the earlier 1.
            StartCoroutine(mainPlayer.transform.WaitClosestValidDestinationRoutine(playerPosition, inError: 5f, inCallback: (bool inSuccess, Vector3 inRes) => {
                if (inSuccess == false) {
                    Debug.LogError($"Not able to move player to position. {playerPosition}");
                } else {
                    Debug.Log($"Teleporting player to position. {playerPosition}");
                }
                
                inRes.y = playerPosition.y;
                mainPlayer.PhysicsMoveTo(inRes, Quaternion.LookRotation(playerDirection), inPlayerUseNewLocation);
                // With a wearable found, stick input is switched off here. ProcessPlayerInput then
                // zeroes the stick every frame until something turns it back on.
                mainPlayer.PhysicsCharacter.CanPlayerInputStick = !wearableHack;
            }));
        }else {
            // Outside a cave the player is moved again, now by physics, to the nav point nearest
            // the requested location, keeping the requested height as before.
            StartCoroutine(mainPlayer.transform.WaitClosestValidDestinationRoutine(inNewLocation, inError: 5f, inCallback: (bool inSuccess, Vector3 inRes) => {
                if(inSuccess == false) {
                    Debug.LogError($"Not able to move player to position. {inNewLocation}");
                }else {
                    Debug.Log($"Teleporting player to position. {inNewLocation}/{inRes}");
                }
                
                inRes.y = inNewLocation.y;
                mainPlayer.PhysicsMoveTo(inRes, inNewRotation, inPlayerUseNewLocation);
            }));
        }
        
        // Should have enough frames time to be as at worst case lerp at 0f.
        mainPlayer.PhysicsCharacter.ZeroPlayerInputStick(true);
        // Makes the movement lerp the stick down on stop.
        mainPlayer.PhysicsCharacter.Movement.inParams.lerpPlayerInputStickOnStop = true;

        // Extra waits registered through AddExtraWaitForRegionLoader are honoured only for cave
        // teleports.
        if (inCave != null) {
            while (ExtraWaitDone() == false) {
                yield return new WaitForEndOfFrame();
            }
        }
        
        SceneLoader.Instance.SwitchScenesParallaxOffset.Clear();
        
        {
            int index = 0;

            while (index < 5) {
                yield return new WaitForEndOfFrame();
                index++;
            }
        }
        
        _gameMain.FadeIn();
        // inPostLoad reaches the caller only through this call, after every wait above.
        _gameMain.OnSplashScreenFadeOut(inPostLoad: inPostLoad);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerator WaitToEnableHUD() {
        // Waits while the splash screen is not yet assigned. A null _gameMain skips both waits.
        while (_gameMain != null && GameMain.inst._uiManager.SplashScreen == null) {
            yield return new WaitForEndOfFrame();
        }
        
        // When the splash screen is showing, waits until its object leaves the hierarchy or is
        // destroyed.
        if (_gameMain != null && GameMain.inst._uiManager.SplashScreen.isActiveAndEnabled) {
            while (GameMain.inst._uiManager.SplashScreen != null && GameMain.inst._uiManager.SplashScreen.gameObject.activeInHierarchy) {
                yield return new WaitForEndOfFrame();
            }
        }
        // Opens the HUD whichever path was taken.
        _uiManager.InGameHUD.Open();
    }
    
    public float doubleTapWait;
    /// <summary>
    /// lowClampAxisX and lowClampAxisY bound the dead zone used by Update's idle sail reset.
    /// highClampAxisX is also the MouseLookX level that toggles look-at-POI.
    /// </summary>
    public float lowClampAxisX = 0.7f;
    public float highClampAxisX = 0.95f;
    public float lowClampAxisY = 0.8f;
    public float highClampAxisY = 1.0f;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerator WaitToFadeBuses() {
        // Ends once the splash screen is neither active and enabled nor active in the hierarchy.
        while (GameMain.inst._uiManager.SplashScreen.isActiveAndEnabled) {
            yield return new WaitForEndOfFrame();
        }
        
        while (GameMain.inst._uiManager.SplashScreen.gameObject.activeInHierarchy) {
            yield return new WaitForEndOfFrame();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool ExtraWaitDone() {
        // Walks backwards so RemoveAt does not shift entries still to be visited. An empty list
        // returns true at once.
        for (var walker = _extraWaitForRegionLoader.Count; walker-- > 0;) {
            if (_extraWaitForRegionLoader[walker].IsDone) {
                _extraWaitForRegionLoader.RemoveAt(walker);
            }
        }

        return _extraWaitForRegionLoader.Count == 0;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnSplashScreenFadeOut() {
        // Clears every registered spawn point and zeroes the player's stick.
        _spawnLocation.Clear();

        MainPlayer.PhysicsCharacter.ZeroPlayerInputStick(true);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDisable() {
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void TogglePause(bool forceCompleteExit = true) {
        // Does nothing while the pause menu is not allowed.
        if (AllowPauseMenu == false)
            return;

        if (_uiManager) _uiManager.SetRepaintQueue(UI.RepaintHandler.Unit.UIType.Message, UI.RepaintHandler.Unit.UIType.ForcePauseMenu);
        // Asks for the opposite of the current _pauseMenu, which is not changed here.
        _gameMain.Pause(!_pauseMenu, forceCompleteExit: forceCompleteExit);
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake() {
        // Loads the control bindings named "GameSetting", which ProcessPlayerInput uses to look up
        // the LockOnMove key.
        _controls = ControlsCache.Instance.Find("GameSetting");

        _playerData = PlayerData.LoadFromFile("PlayerSetting.dat");
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDestroy() {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public PlayerSpawn FindPlayerSpawn(LocationType inType, string inName) {
        // Searches from the newest entry, so a later duplicate would be found first. Entries that
        // are null or destroyed are removed on the way, but only those after the match, since the
        // search returns early.
        for (int walker = _spawnLocation.Count; walker-- > 0;) {
            PlayerSpawn spawnLocat = _spawnLocation[walker];
            
            if (spawnLocat == null || spawnLocat.gameObject == null){
                _spawnLocation.RemoveAt(walker);
                
                continue;
            }

            if (spawnLocat.locationType == inType && spawnLocat.locationName == inName) {
                return spawnLocat;
            }
        }

        return null;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool AddPlayerSpawn(PlayerSpawn inLocation) {
        // A spawn with the same type and name as a live entry is rejected with false, so the first
        // one registered is kept.
        if (FindPlayerSpawn(inLocation.locationType, inLocation.locationName) == null) {
            _spawnLocation.Add(inLocation);
            return true;
        }

        return false;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void RemovePlayerSpawn(PlayerSpawn inLocation) {
        // Removes the first list entry equal to inLocation; an unlisted spawn changes nothing.
        _spawnLocation.Remove(inLocation);
    }
    
    /// <summary>
    /// Toggled by a push on the lookatpoi axis or a hard MouseLookX movement.
    /// _lookAtPOINeedsRelease stops a held input from toggling it again every frame.
    /// </summary>
    public bool _lookAtPOIActive = false;
    public bool _lookAtPOINeedsRelease = false;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void DelayAutoSaveWithCurrentPosition() {
        GameSave.Instance.UpdateLocation();
    }
    
    /// <summary>
    /// The total is the randomly chosen interval of 3 to 6 seconds, with 0 meaning none is chosen
    /// yet. The current value adds up frame time toward it.
    /// </summary>
    public float _totalLastResortSailClothResetTime;
    public float _curLastResortSailClothResetTime;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update() {
        DataManager.Instance.CountAutoSaveTime();
        // Read once at the start of Update and used for both the lock-on cycle and the release
        // reset below.
        bool lockOnHoldPressed = MainPlayer.VisibleParameters.attackLockOnButtonPressed;
        
        // Trigger our lock on state with the lock on hold button.
        if (AllowLockOn() == true){
            if (MainPlayer.LockOnState == LockOnStateType.Lost) {
                // Acts only on the first frame of a press while lock-on is Lost. Setting
                // _lockOnHoldNeedsRelease keeps a held button from repeating it.
                if (lockOnHoldPressed == true && _lockOnHoldNeedsRelease == false) {
                    // If we are allowed to cycle due to lock on trigger.
                    if (MainPlayer.VisibleParameters.lockOnTriggerCycleAllowed == true) {
                        // Cycles to a new target with a 100 radius and an angle of 999, searching
                        // only when the cycle's timeout allows and only for targets a raycast can
                        // see.
                        MainPlayer.LockOnCycleEnemies(LockOnCycleType.Longest, inMustRaycastVisible: true, inSkipSearchIfNotTimeout: true, inOverrideSphereRadius: 100, inOverrideAngle: 999);
                        _hasCycledLockOnEnemies = true;
                    }
                    
                    _lockOnHoldNeedsRelease = true;
                }
            }
        }
        
        // Letting go of the button clears both flags, so the next press can cycle again.
        if (lockOnHoldPressed == false) {
            _hasCycledLockOnEnemies = false;
            _lockOnHoldNeedsRelease = false;
        }

        // When lock-on is not allowed, the override, the current target and the state are cleared
        // and the lock-on is marked cancelled.
        if (AllowLockOn() == false) {
            MainPlayer.LockOnOverride = false;
            MainPlayer.VisibleParameters.lockOnCurTarget = null;
            
            MainPlayer.LockOnState = LockOnStateType.Lost;
            MainPlayer.LockOnCancelled = true;
        }

        var lookAtPOIAxis = Input.GetAxis("lookatpoi");
        var mouseLookXAxis = Input.GetAxis("MouseLookX");
        
        // A lookatpoi axis value above 0.5 in either direction, or MouseLookX beyond
        // highClampAxisX (0.95), flips the toggle. The lookatpoi axis is checked first, so both at
        // once still flip it only once.
        if ((lookAtPOIAxis > 0.5f || lookAtPOIAxis < -0.5f) && _lookAtPOINeedsRelease == false) {
            _lookAtPOIActive = _lookAtPOIActive == false;
        }
            
        else if ((mouseLookXAxis > highClampAxisX || mouseLookXAxis < -highClampAxisX) && _lookAtPOINeedsRelease == false) {
            _lookAtPOIActive = _lookAtPOIActive == false;
        }

        // Example: lookatpoi at 0.8 flips the toggle on one frame. Holding 0.8 keeps this true, so
        // later frames do nothing. Dropping to 0.2 clears it.
        _lookAtPOINeedsRelease = lookAtPOIAxis > 0.5f || lookAtPOIAxis < -0.5f || mouseLookXAxis > highClampAxisX || mouseLookXAxis < -highClampAxisX;
        
        MainPlayer.InLookAtPOI = _lookAtPOIActive;

        // Try to roll back on the fixed location for sail cloth.
        if (TalneRex.GameSave.Instance.cachedPlayerAbilityState.runningMode) {
            if (_totalLastResortSailClothResetTime == 0) {
                // The first pass with running mode picks an interval.
                _totalLastResortSailClothResetTime = UnityEngine.Random.Range(3f, 6f);
            }

            // These counters keep their values while running mode is off, so time resumes where it
            // stopped.
            _curLastResortSailClothResetTime += Time.deltaTime;

            // On reaching the interval, resets the sail position, restarts the count and picks a
            // fresh interval.
            if (_curLastResortSailClothResetTime >= _totalLastResortSailClothResetTime) {
                MainPlayer.PhysicsCharacter.ResetSailPosition();
                _curLastResortSailClothResetTime = 0;
                _totalLastResortSailClothResetTime = UnityEngine.Random.Range(3f, 6f);
            }
        }

        // Remove all invalid timer.
        for (var walker = _extraWaitForRegionLoader.Count; walker-- > 0;) {
            // Same pruning as ExtraWaitDone, so finished entries are dropped even when no teleport
            // is waiting on them.
            if (_extraWaitForRegionLoader[walker].IsDone) {
                _extraWaitForRegionLoader.RemoveAt(walker);
            }
        }

        // Stream the world's sectors around the main player.
        WorldData.Get().Update(Time.deltaTime);
        WorldData.Get().RangeCheck(this, MainPlayer.transform.position);

        // PROCESS PLAYER MOVING INPUT STICK CONDITIONS

        if (_player != null && _gameMain != null) {
            // Input is processed only while both the player and the game manager are set.
            ProcessPlayerInput();
        }
        
        // Only do when no sail is equipped and after a couple of seconds no horizontal axis is pressed.
        if ((MainPlayer.VisibleParameters.equipmentMainHand == null || MainPlayer.VisibleParameters.equipmentMainHand.CanSail == false) && (MainPlayer.VisibleParameters.equipmentOffHand == null || MainPlayer.VisibleParameters.equipmentOffHand.CanSail == false)) {
            var moveX = MainPlayer.PhysicsCharacter.Movement.inParams.inMoveX;
            var moveY = MainPlayer.PhysicsCharacter.Movement.inParams.inMoveY;

            // Example with the defaults 0.7 and 0.8: a stick at (0.5, 0.3) counts as idle, while
            // 0.75 on x restarts the count.
            if (moveX < lowClampAxisX && moveX > -lowClampAxisX && moveY < lowClampAxisY && moveY > -lowClampAxisY) {
                _sailClothInputBufferCurrentTime += Time.deltaTime;

                // After 5 seconds of idle stick, resets the sail position and restarts the count.
                if (_sailClothInputBufferCurrentTime >= 5) {
                    MainPlayer.PhysicsCharacter.ResetSailPosition();
                    _sailClothInputBufferCurrentTime = 0;
                }
            }else {
                _sailClothInputBufferCurrentTime = 0;
            }
        } else {
            _sailClothInputBufferCurrentTime = 0;
        }

        // Cleared at the end of every Update, so anything that sets these during the frame holds
        // only until here.
        _player.RightHandUseSword = false;
        _player.LeftHandUseSword = false;
        _player.ChangedWeaponHold = false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool AllowLockOn() {
        // This early return does not touch LockOnState, unlike the check at the end.
        if (GameMain.ChangingScene || _uiManager.Locked) return false;
        
        bool otherUIs = false;

        // Any active repaint item whose type is not Visual counts as another UI and blocks
        // lock-on.
        for (int walker = _uiManager._uiRepaintHandlerMenu._uiItemActiveList.Count; walker-- > 0;) {
            if (_uiManager._uiRepaintHandlerMenu._uiItemActiveList[walker].Type != (int)UI.RepaintHandler.Unit.UIType.Visual) 
            {
                otherUIs = true;
                break;
            }
        }
        
        otherUIs |= _uiManager.MenuIsOpened;
                
        // Another UI, an open menu or any running cutscene blocks lock-on.
        bool lockOnAllowed = otherUIs == false && (_gameMain.ActiveCutsceneCount > 0) == false;
        
        bool containingWearable = TalneRex.PlayerWearableCache.Instance.Find(TalneRex.GameSave.Instance.PlayerEquipmentSettings.inCachedPlayerWearable) != null;
        
        // A cached wearable whose ValidLockOn is false also blocks lock-on.
        if (containingWearable) {
            if (PlayerWearableCache.Instance.GetPlayerWearableCache().ValidLockOn == false) {
                lockOnAllowed = false;
            }
        }

        if (lockOnAllowed == false)
        {
            // As a side effect, every disallowed call from here on drops the lock-on state to
            // Lost.
            MainPlayer.LockOnState = LockOnStateType.Lost;
        }

        return lockOnAllowed;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ReEquipLastWeapon(PlayerAttackEquipment inEquip) {
        // Forces the equip even if the same item is already held, passing dequip false and
        // lastStance -1.
        MainPlayer.Equip(inEquip, inLastFrameEquipped: new Player.LastFrameEquipped() { dequip = false, lastStance = -1 }, inForceChange: true);
    }

    public float _lerpedMoveHorizontal;
    public float _lerpedMoveVertical;

    public bool _lockOnHoldNeedsRelease = false;
    /// <summary>
    /// Set when a lock-on press has cycled targets. While it is true and no cast is running,
    /// ProcessPlayerInput clears attackLockOnButtonPressed, and Update resets this flag once the
    /// button reads as released.
    /// </summary>
    public bool _hasCycledLockOnEnemies = false;
    
    // Check for input for the player
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ProcessPlayerInput() {
        // Like "if" check for invalid input.
        do {
            // Conversation...
            if ((_gameMain.ActiveCutsceneCount > 0)) {
                // During a cutscene the stick is zeroed with lerping on, and every other step, hot
                // swap included, is skipped.
                _player.PhysicsCharacter.ZeroPlayerInputStick();

                _player.PhysicsCharacter.Movement.inParams.lerpPlayerInputStick = true;
                _player.PhysicsCharacter.Movement.inParams.lerpPlayerInputStickGroundedOnly = false;

                break;
            }

            // Conditions.
            if (_player.PhysicsCharacter.CanPlayerInputStick == false ||
                _player.State == PlayerStateType.Dead ||
                _player.Locked == true ||
                _player.IsGameplayLocked == true) {
                // Any of these conditions zeroes the stick and skips the rest, hot swap included,
                // so held equip timers are neither advanced nor released this frame.
                _player.PhysicsCharacter.ZeroPlayerInputStick(true);
                break;
            }

            // Reset
            _player.PhysicsCharacter.Movement.inParams.lerpPlayerInputStick = true;
            // Defaults for stick lerping. The state-specific values below may override them when
            // no cast or infuse is running.
            _player.PhysicsCharacter.Movement.inParams.lerpPlayerInputStickGroundedOnly = false;

            // Process all conditions
            _player.ForceJump = Input.GetButtonDown("jump");

            bool lockOnHoldPressed = MainPlayer.VisibleParameters.attackLockOnButtonPressed;

            // A count above 0 means at least one active filter uses cast; the same test for infuse
            // follows.
            bool inCast = _player.Filters.Sum(x => x.Item2.filterEffect.useCast ? 1 : 0) > 0;
            bool inInfuse = _player.Filters.Sum(x => x.Item2.filterEffect.useInfuse ? 1 : 0) > 0;

            if (inCast == false) {
                // Outside a cast, the lock-on state follows the hold button directly every frame.
                _player.LockOnState = lockOnHoldPressed ? LockOnStateType.Acquired : LockOnStateType.Lost;
                // With the button held after a cycle, true and not-true gives false, so the
                // pressed flag is cleared here.
                _player.VisibleParameters.attackLockOnButtonPressed &=  _hasCycledLockOnEnemies == false;
            }

            if (inCast == false && inInfuse == false) {
                _player.IsGameplayLocked = false;

                MotionDataDescriptorBaked bake = _player.State switch {
                    PlayerStateType.Roll => MotionDataStore.rollg0,
                    PlayerStateType.Dash => MotionDataStore.dashg0,
                    PlayerStateType.Melee => MotionDataStore.mal1,
                    PlayerStateType.Range => MotionDataStore.ral1,
                    _ => null
                };

                // Roll, dash, melee and range states take their stick-lerp settings from baked
                // motion data. Every other state gets lerping on and not limited to the ground.
                if (bake != null){
                    MotionDataDescriptorStationaryRawRuntime run = new(bake);
                    _player.PhysicsCharacter.Movement.inParams.lerpPlayerInputStick = run.lerpPlayerInputStickAllowed;
                    _player.PhysicsCharacter.Movement.inParams.lerpPlayerInputStickGroundedOnly = run.lerpPlayerInputStickGroundedOnlyAllowed;
                } else {
                    _player.PhysicsCharacter.Movement.inParams.lerpPlayerInputStick = true;
                    _player.PhysicsCharacter.Movement.inParams.lerpPlayerInputStickGroundedOnly = false;
                }

                _player.PrepareMovesetTransition(false);
                
                // Double jump.
                _player.SetDoubleJump(true);
            }

            // Disable double jump related inputs, when during lock on.
            if (lockOnHoldPressed) {
                // Both air dashes are turned off while the lock-on button is held and back on
                // otherwise.
                _player.PhysicsCharacter.Movement.inParams.allowAirDash = false;
                _player.PhysicsCharacter.Movement.inParams.allowAirDownwardsDash = false;
            }
            else {
                _player.PhysicsCharacter.Movement.inParams.allowAirDash = true;
                _player.PhysicsCharacter.Movement.inParams.allowAirDownwardsDash = true;
            }

            // Player Input.
            {
                // Raw horizontal and vertical axes go into x and z; y stays 0.
                m_moveDirection.Set(Input.GetAxis("horizontal"), 0f, Input.GetAxis("vertical"));

                // Allow more control if its modded.
                if (TalneRex.GameSave.Instance.cachedPlayerAbilityState.modded) {
                    // Scales by 1.2 and then clamps to the range -1 to 1: 0.5 becomes 0.6, and 0.9
                    // becomes 1.08 and then 1.
                    m_moveDirection.x *= 1.2f;
                    m_moveDirection.z *= 1.2f;
                    
                    m_moveDirection.x = Mathf.Clamp(m_moveDirection.x, -1f, 1f);
                    m_moveDirection.z = Mathf.Clamp(m_moveDirection.z, -1f, 1f);
                }

                // Lock on allows strafing via directional keys (soft lock).
                if (_controls.key("LockOnMove") == null || _controls.key("LockOnMove").Keys.ElementAt(0) == KeyCode.None) {
                    // Runs only when no LockOnMove binding exists or its first key is None, and
                    // only with an acquired and overridden lock-on. The strafe axes then set x and
                    // z to full values. A positive StratifyVertical gives z of -1 and a negative
                    // one gives z of 1.
                    if (_player.LockOnState == LockOnStateType.Acquired && _player.LockOnOverride == true) {
                        if (-Input.GetAxisRaw("StratifyHorizontal") > 0) {
                            m_moveDirection.x = -1f;
                        }
                        else if (Input.GetAxisRaw("StratifyHorizontal") > 0) {
                            m_moveDirection.x = 1f;
                        }

                        if (Input.GetAxisRaw("StratifyVertical") > 0) {
                            m_moveDirection.z = -1f;
                        }
                        else if (Input.GetAxisRaw("StratifyVertical") < 0) {
                            m_moveDirection.z = 1f;
                        }
                    }
                }

                // The processed vector, not m_moveDirection itself, becomes the physics
                // character's input stick.
                Vector3 processedInput = _player.ProcessPlayerInputUnityInput(m_moveDirection.x, m_moveDirection.y, m_moveDirection.z);
                _player.PhysicsCharacter.UnityInputStick = processedInput;
            }

            // All three equip inputs are checked every frame in this order. Each call returns the
            // new held time that is stored for the next frame.
            _hotSwapMeleeHoldTime = HoldToHotSwap(ActionType.EquipMelee, _hotSwapMeleeHoldTime, InventoryTabType.Melee);
            _hotSwapRangeHoldTime = HoldToHotSwap(ActionType.EquipRange, _hotSwapRangeHoldTime, InventoryTabType.Range);
            _hotSwapGrapplingHookHoldTime = HoldToHotSwap(ActionType.EquipGrapplingHook, _hotSwapGrapplingHookHoldTime, InventoryTabType.GrapplingHook);
        } while (false);
    }
    
    public bool _pushPullNeedsRelease = false;
    
    public bool _unequippedMelee;

    public PlayerAttackEquipment _pushPullCacheEquippedWeapon;
}
