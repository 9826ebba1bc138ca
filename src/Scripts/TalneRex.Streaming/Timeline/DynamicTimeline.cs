using Cinemachine;
using DarkTonic.MasterAudio;
using InControl;
using TalneRex.Audio;
using TalneRex.Data;
using TalneRex.Manager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TPCamera;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

namespace TalneRex.Streaming
{
    /// <summary>
    /// Runs one cutscene around a PlayableDirector. It takes camera, input, HUD, pause and grass
    /// settings from gameplay when it plays, and GiveBackPlayerControl returns them. Playback can
    /// start from the trigger, the inspector buttons, a chained cutscene or ILoadTimeline.
    /// </summary>
    public class DynamicTimeline : TriggerOnlyByPlayer
    {
        [Header("Cutscene")]
        [InspectorButton("Hookup Dynamic References", "DynamicReferences")]
        public string cutsceneName;

        [Tooltip("This should be true to prevent issues with cameras drifting over time.")]
        public bool setPositionAndRotationToZero;


        [Header("References")]
        [InspectorButton("Play Timeline", "PlayDyanmicTimeline")]
        [Tooltip("Used to play and stop the Timeline, PlayOnAwake should be set to false if this is being trigger some other way")]
        public PlayableDirector playableDirector;
        [InspectorButton("Stop Timeline", "StopDynamicTimeline")]
        [Tooltip("Overrides the user control look direction, useful to set the position the player is looking when cutting back to gameplay camera. Can be animated to control where the player is looking, or used in conjunction with a virtual camera to control the lookat")]
        public Transform userControlRotation;
        [Header("Options")]
        public bool playOnEnable;
        public bool _playedOnEnable;

        [Tooltip("Plays when the player enters the trigger.")]
        public bool playOnPlayerEnterTrigger;
        [Tooltip("Only trigger the first time the player enters the trigger.")]
        public bool onlyTriggerOnce;

        [Tooltip("Detaches this gameobject from its parent when the cutscene starts.")]
        public bool detachOnStart;
        [Tooltip("Attaches this gameobject to its parent when the cutscene ends.")]
        public bool attachOnFinish;
        public Transform _parent;

        [Tooltip("Will skip the cutscene by pressing any button")]
        public bool pressAnyButtonToSkip;
        [Tooltip("If set skipping will go to these times in order. Times are absolute, not normalized.")]
        public float[] skipToTimes;
        [Tooltip("Will skip the cutscene by pressing and holding any button")]
        public bool holdToSkip;
        public float _holdToSkipCurTime;
        [Tooltip("How long will the cutscene have to play before allowing the user to skip")]
        public float dontAllowSkipTime;





        [Tooltip("Disables the Third Person Camera and enables the CinemachineBrain for Virtual Cameras")]
        public bool useCinemachineBrain;

        [Tooltip("If true the timeline will auto call stop when time is equal to duration.")]
        public bool autoStopTimeline;

        [Tooltip("If true the player will pause in place.")]
        public bool pausePlayerUpdate;
        [Tooltip("Swaps the Hero(Player) with a proxy model for animations.")]
        public bool swapPlayerWithProxy;
        [Tooltip("If true ragdoll will end early if enabled, showing the real player.")]
        public bool endRagdollEarly;
        [Range(0, 1)]
        public float endRagdollEarlyNormalizedTime;
        [Tooltip("When true on stop ragdoll will not be called to stop. Useful when chaining cutscenes and you don't wan the ragdoll to pop.")]
        public bool dontEndRagdoll;

        [Tooltip("Don't allow the user to control the player during the timeline")]
        public bool disablePlayerMoveControl;


        [Tooltip("Turn off the HUD when going into the cutscene and back on when leaving it.")]
        public bool toggleHUD;

        [Tooltip("While the cutscene is running the player will be in god mode.")]
        public bool godMode;
        [Tooltip("Give the player a couple seconds after the cutscene finishes still in god mode.")]
        public bool waitToDisableGodMode;

        [Tooltip("Don't allow the game to be paused during a cutscene.")]
        public bool noPauseDuringCutscene;

        [Tooltip("Teleport the player to this position/rotation on start.")]
        public Transform onStartPlayerTeleportLocation;
        [Tooltip("Teleport the player to this position/rotation at the normalized time.")]
        public Transform duringCutscenePlayerTeleportLocation;
        [Range(0, 1)]
        public float duringCutscenePlayerTeleportNormalizedTime;
        public bool _teleportedDuring;

        [Tooltip("Teleport the player to this position/rotation at the normalized time.")]
        public Transform duringCutscenePlayerTeleportLocation2;
        [Range(0, 1)]
        public float duringCutscenePlayerTeleportNormalizedTime2;
        public bool _teleportedDuring2;

        [Tooltip("Teleport the player to this position/rotation on stop.")]
        public Transform onStopPlayerTeleportLocation;

        [Tooltip("If assigned this gameobject will be set to in active as the last thing the cutscene does.")]
        public GameObject disableGameObjectOnStop;
        [Tooltip("If true, when finished this cutscene will destroy itself on stop.")]
        public bool selfDestroyOnStop;

        [Tooltip("This prefab is in Addressable, so we will try to unload the addressable when all relative game object is done")]
        public bool inAddressable;

        public bool delayDisableUntilEndOfFrame;


        [Tooltip("Set this to true if another cutscene plays directly after this one and they should be made to look like 1 cutscene.")]
        public string chainedCutsceneSceneReference;
        [Tooltip("Set this to if another cutscene plays directly after this one and they should be made to look like 1 cutscene.")]
        public GameObject chainedCutsceneReference;
        [Range(0, 1)]
        [Tooltip("by default chained cutscenes are set to play at 0.98f, this is if you want one to cut straight to the next, this time can be changed or set to 1 to play at the very end of the cutscene.")]
        public float chainedCutscenePlaytime;
        [Tooltip("If true other player logic will be paused during the cutscene.")]
        public bool addToActiveCutsceneCount;
        public bool _cutsceneAdded;

        [Tooltip("Hide the pickup notification particles and bubbles during the cutscene?")]
        public bool hidePickupParticles;

        [Tooltip("This will call RebuildGraph when the Timeline Starts, to avoid the hitch that happens when a timeline plays for the first time.")]
        public bool preWarmTimelineOnLoad;

        [Tooltip("Any text that is a child of this cutscene will update its font when this cutscene is enabled if this is set to true.")]
        public bool autoUpdateChildFont;

        [Tooltip("This will slow down time and cut out the music before the cutscene")]
        public bool preCutsceneSlowdown;
        public float preCutsceneSlowTime;
        public float preCutsceneSlowTimeScale;
        public UnityEngine.Events.UnityEvent[] preCutsceneEvents;
        public bool _preCutsceneTimeSlowed;


        [Header("Fading")]
        [Tooltip("If true the cutscene will fade in at the start")]
        public bool fadeScreenAtStart;
        public FullscreenFade.FadeType startFadeType;
        public float startFadeWaitTime;
        public float startFadeInTime;

        [Space]
        [Tooltip("If true the cutscene will fade out at the end and fade back in on gameplay")]
        public bool fadeScreenAtEnd;
        [Tooltip("True by default, if set to False the screen will fade to black and stay black. This is useful if you want to fade in the screen with another cutscene or some other way.")]
        public bool fadeInAfterCutscene;
        public FullscreenFade.FadeType endFadeType;
        public float endFadeOutTime;
        [Range(0.2f, 0.5f)]
        public float endFadeWaitTime;
        public float endFadeInTime;
        public bool _endScreenFaded;
        public bool _endVolumeFaded;

        public AudioFaderProfile preCutsceneSlowdownStart;
        public AudioFaderProfile preCutsceneSlowdownEnd;
        public AudioFaderProfile cutsceneStart;
        public AudioFaderProfile cutsceneAboutToEnd;
        public AudioFaderProfile cutsceneEnd;


        [Header("Graphics Options")]
        public bool turnOffMotionBlur;
        public float setGrassDrawDistance;

        public float _previousGrassDrawDistance;
        public AwesomeTechnologies.VegetationSystem.VegetationSystemPro _vegetationSystemPro;


        [Header("Hack Fixes")]
        public float setFOVOnCutsceneStart;
        public int setFOVTotalFrameCount;
        public int _setFOVFrameCount;

        [Header("Game To Cutscene Transition")]
        [Tooltip("If camera is assigned here, this camera will set at the same position, rotation, fov, etc, as the main camera. For seamless transitions into cutscenes")]
        public CinemachineVirtualCamera matchCameraToGameCamera;

        [Header("Dyanmic References")]
        public TimelineReference[] dynamicReferenceList;
        public VirtualCameraReference[] dynamicVirtualCameraReferences;
        [Header("Normalized Time Events")]
        public NormalizedTimeEvents[] unityEvents;
        [Header("Save Data, True When Cutscene Played")]
        public LinkBool linkDataBool;
        public bool disableCutsceneIfLinkBoolTrue;
        [Header("Extra Save Check, Don't Play On Condition Match")]
        public LinkBool linkDataBoolReadOnly;
        public bool linkDataBoolReadOnlyMatch;

        [Header("Vibration")]
        public string vibrationTag;
        public Vector4 vibration;
        public float vibrationMultiplier;

        [Serializable]
        public class NormalizedTimeEvents
        {

            [Range(0, 1)]
            public float normalizedTime;
            [Tooltip("Ignores the set time and just plays this event when the timeline stops, from the user skipping or it finished.")]
            public bool playOnTimelineStop;
            [Tooltip("Ignores the set time and just plays this event when the cutscene is starting to fade out.")]
            public bool playOnTimelineStartFadeOut;
            public UnityEngine.Events.UnityEvent unityEvent;
            public bool _eventPlayed;

            public bool EventPlayed { get => _eventPlayed; set => _eventPlayed = value; }
        }

        public bool _isPlaying;
        public bool IsPlaying { get => _isPlaying; }
        public bool _triggered;

        public CinemachineVirtualCamera[] _virtualCameras;
        public PostProcessVolume _postProcessVolume;
        public MotionBlur _motionBlur;



        public bool _holdNeedsRelease;

        public bool _firstSkipFrame;

        public bool _moveControlDisabled;

        public VibrationManager.ActiveVibration _activeVibration;

        public bool _ignoreSaveData;

        public bool _forceFinish;

        public ThirdPersonCamera _tpc;

        // Called as the cutscene starts playing, as it stops, and once it has finished (after the stop).
        public Action onPlayCallback;
        public Action stopCallback;
        public Action<DynamicTimeline> onFinishCallback;

        // The cutscene's saved flag says it has been played in this save.
        public bool hasPlayedOnce => linkDataBool != null && linkDataBool.IsValid && linkDataBool.Value;

        // Loads the cutscene of that name from the resources, then plays the copy with this one's finish callback.
        public IEnumerator ILoadTimeline(string inName)
        {
            ResourceRequest request = Resources.LoadAsync<GameObject>(inName);
            yield return request;
            GameObject prefab = request.asset as GameObject;
            if (prefab == null)
            {
                Debug.LogError("DynamicTimeline: no cutscene named " + inName);
                yield break;
            }
            // The prefab must carry a DynamicTimeline somewhere beneath it. The include-inactive
            // search finds it even on an inactive child, which is then activated before playing.
            DynamicTimeline loaded = Instantiate(prefab).GetComponentInChildren<DynamicTimeline>(true);
            loaded.gameObject.SetActive(true);
            // Copied before playing so this instance's finish callback fires when the loaded copy
            // stops.
            loaded.onFinishCallback = onFinishCallback;
            loaded.PlayDyanmicTimeline();
        }

        public override void Awake()
        {
            // Only in play mode. The grass helper under the GameManager is told before base.Awake
            // runs.
            if (Application.isPlaying)
            {
                var gameManagerObj = GameObject.FindGameObjectWithTag("GameManager");
                if (gameManagerObj)
                {
                    var gameManagerGrass = gameManagerObj.GetComponentInChildren<GameManagerSkipGrass>(true);
                    if (gameManagerGrass)
                        gameManagerGrass.LoadCutscene();
                }
            }
            base.Awake();

        }
        public void Start()
        {
            if (playableDirector)
            {
                if (setPositionAndRotationToZero)
                {
                    SetPosition();
                    // Resetting again on every played event keeps the parent at the origin for
                    // each replay, not only the first.
                    playableDirector.played += delegate (PlayableDirector obj) { SetPosition(); };
                }

                if ((dynamicReferenceList != null && dynamicReferenceList.Length > 0) ||
                (unityEvents != null && unityEvents.Length > 1))
                    DynamicReferences();

                if (autoUpdateChildFont && Application.isPlaying)
                {
                    UIFont[] uis = GetComponentsInChildren<UIFont>(true);
                    if (uis != null)
                        foreach (UIFont ui in uis)
                            ui.UpdateFont();
                }
            }

        }
        /// <summary>
        /// Puts the parent at world origin with identity rotation and unit scale. It does nothing
        /// without a parent.
        /// </summary>
        public void SetPosition()
        {
            if (playableDirector && transform.parent)
            {
                transform.parent.position = Vector3.zero;
                transform.parent.rotation = Quaternion.identity;
                transform.parent.localScale = Vector3.one;
            }
        }
        /// <summary>
        /// Binds timeline tracks to scene objects at runtime by matching each output's stream name
        /// against referenceName. With no active CinemachineBrain the method returns early and
        /// skips the virtual camera pass below as well.
        /// </summary>
        public void DynamicReferences()
        {
            if (dynamicReferenceList != null && dynamicReferenceList.Length > 0 && playableDirector)
            {
                UnityEngine.Object[] cams = FindObjectsOfType(typeof(CinemachineBrain),false);
                CinemachineBrain theBrain = null;
                if (cams != null && cams.Length > 0)
                {
                    theBrain = (CinemachineBrain)cams[0];
                }
                else return;

                int cnt = playableDirector.playableAsset.outputs.Count();
                for (int j = 0; j < cnt; j++)
                {
                    // A track named exactly "Cinemachine Track" is always bound to the brain,
                    // whether or not it is in dynamicReferenceList.
                    if (playableDirector.playableAsset.outputs.ElementAt(j).streamName == "Cinemachine Track")
                        playableDirector.SetGenericBinding(playableDirector.playableAsset.outputs.ElementAt(j).sourceObject, theBrain);

                    for (int i = 0; i < dynamicReferenceList.Length; i++)
                        if (playableDirector.playableAsset.outputs.ElementAt(j).streamName == dynamicReferenceList[i].referenceName)
                        {
                            switch (dynamicReferenceList[i].type)
                            {
                                case ComponentType.GameObject:
                                    // Uses whichever Animator Unity finds first and binds its
                                    // right-hand "nailgun" child. Nothing is bound if the bone or
                                    // child is missing.
                                    Animator animator = FindObjectOfType<Animator>();
                                    if (animator)
                                    {
                                        Transform rightHand = animator.GetBoneTransform(HumanBodyBones.RightHand);
                                        if (rightHand)
                                        {
                                            Transform nailgun = rightHand.Find("nailgun");
                                            if (nailgun)
                                                playableDirector.SetGenericBinding(playableDirector.playableAsset.outputs.ElementAt(j).sourceObject, nailgun.gameObject);
                                        }
                                    }

                                    break;
                                case ComponentType.CinemachineBrain:
                                    playableDirector.SetGenericBinding(playableDirector.playableAsset.outputs.ElementAt(j).sourceObject, theBrain);
                                    break;
                                case ComponentType.Animator:
                                    playableDirector.SetGenericBinding(playableDirector.playableAsset.outputs.ElementAt(j).sourceObject, FindObjectOfType<Animator>());
                                    break;
                            }

                        }
                }
            }

            if ((dynamicVirtualCameraReferences != null && dynamicVirtualCameraReferences.Length > 0) && playableDirector)
            {
                // _virtualCameras must already be filled; a camera is matched when its GameObject
                // name equals referenceName.
                if (_virtualCameras != null && _virtualCameras.Length > 0)
                {
                    for (int j = 0; j < _virtualCameras.Length; j++)
                        for (int k = 0; k < dynamicVirtualCameraReferences.Length; k++)
                            if (_virtualCameras[j].gameObject.name == dynamicVirtualCameraReferences[k].referenceName)
                                switch (dynamicVirtualCameraReferences[k].target)
                                {
                                    case MUtility.TargetTransformType.Animator:
                                        //try to hunt down the right animator
                                        Animator animator = MUtility.GetTargetCharacter(dynamicVirtualCameraReferences[k].target);
                                        if (animator)
                                        {
                                            if (dynamicVirtualCameraReferences[k].type == VirtualCameraTransformType.LookAt)
                                            {
                                                Transform head = animator.GetBoneTransform(HumanBodyBones.Head);
                                                if (head) _virtualCameras[j].LookAt = head;
                                            }
                                            else
                                            {
                                                Transform chest = animator.GetBoneTransform(HumanBodyBones.Chest);
                                                if (chest)
                                                {
                                                    // Follow goes to the director. The camera is then
                                                    // parented to the chest and placed at
                                                    // localPositionTransform's world position, so it
                                                    // rides with the chest from there.
                                                    _virtualCameras[j].Follow = playableDirector.gameObject.transform;
                                                    if (dynamicVirtualCameraReferences[k].localPositionTransform)
                                                    {
                                                        _virtualCameras[j].transform.parent = chest;
                                                        _virtualCameras[j].transform.position = dynamicVirtualCameraReferences[k].localPositionTransform.position;
                                                    }

                                                }
                                            }
                                        }
                                        break;
                                    case MUtility.TargetTransformType.Transform:
                                        //try to hunt down the right object
                                        if (_parent)
                                            if (dynamicVirtualCameraReferences[k].type == VirtualCameraTransformType.LookAt)
                                                _virtualCameras[j].LookAt = _parent.gameObject.transform;
                                            else
                                            {
                                                _virtualCameras[j].Follow = playableDirector.gameObject.transform;
                                                if (dynamicVirtualCameraReferences[k].localPositionTransform)
                                                    _virtualCameras[j].transform.localPosition = dynamicVirtualCameraReferences[k].localPositionTransform.localPosition;
                                            }

                                        break;
                                }
                }

            }

        }

       
        /// <summary>
        /// Runs at most once per instance, because _preCutsceneTimeSlowed is never cleared here.
        /// The wait is in real time, so the slowdown does not stretch itself: a time of 1.5 with
        /// scale 0.25 gives 1.5 real seconds at quarter speed. It always yields one frame at the
        /// end, even when nothing ran.
        /// </summary>
        public IEnumerator PreCutsceneSlowdown()
        {
            if (preCutsceneSlowdown && !_preCutsceneTimeSlowed)
            {
                _preCutsceneTimeSlowed = true;
                if (preCutsceneSlowdownStart) preCutsceneSlowdownStart.EvaluateAudioFaders();
                if (preCutsceneEvents != null && preCutsceneEvents.Length > 0)
                    for (int i = 0; i < preCutsceneEvents.Length; i++)
                    {
                        if (preCutsceneEvents[i] != null)
                            preCutsceneEvents[i].Invoke();
                    }
                if (preCutsceneSlowTime > 0)
                {
                    GameMain.Inst.AddTimeScale(this, preCutsceneSlowTimeScale);
                    yield return new WaitForSecondsRealtime(preCutsceneSlowTime);
                    GameMain.Inst.RemoveTimeScale(this);
                }
                if (preCutsceneSlowdownEnd) preCutsceneSlowdownEnd.EvaluateAudioFaders();
            }
            yield return null;
        }
        /// <summary>
        /// _ignoreSaveData is not cleared afterwards, so later plays of this instance also skip the
        /// saved-flag check.
        /// </summary>
        public void ForcePlayIgnoreSaveData()
        {
            _ignoreSaveData = true;
            PlayDyanmicTimeline();
        }
        public void PlayDyanmicTimeline()
        {
            // Nothing happens, not even _isPlaying, while GameMain.Inst is missing.
            if (GameMain.Inst != null)
            {
                // Already played in this save. Disabling disableGameObjectOnStop takes precedence,
                // and self destruction only happens when there is nothing to disable.
                if (linkDataBool != null && linkDataBool.IsValid &&
                    _ignoreSaveData == false && disableCutsceneIfLinkBoolTrue &&
                    linkDataBool.Value == true)
                {
                    if (disableGameObjectOnStop != null)
                    {
                        disableGameObjectOnStop.SetActive(false);
                        return;
                    }
                    if (selfDestroyOnStop) Destroy(gameObject);
                    return;
                }
                if (godMode)
                    GameManager.globalInvincible = true;

                if (_parent)
                {
                    gameObject.transform.position = _parent.position;
                    gameObject.transform.rotation = _parent.rotation;
                }

                // Also bails out when both mid-cutscene teleports have already happened, or when a
                // start teleport is set while the player is in BirdMode.
                if ((_teleportedDuring && _teleportedDuring2) ||
                        (onStartPlayerTeleportLocation != null &&
                        Player.Instance && Player.Instance.BirdMode))
                {
                    if (disableGameObjectOnStop != null)
                    {
                        disableGameObjectOnStop.SetActive(false);
                        return;
                    }
                    if (selfDestroyOnStop) Destroy(gameObject);
                    return;
                }

                // Input is cut and zeroed before the start teleport. _moveControlDisabled records
                // this so only what was taken is given back.
                if ((onStartPlayerTeleportLocation || disablePlayerMoveControl) && Application.isPlaying && Player.Instance)
                {
                    Player.Instance.EnableInput(false);
                    Player.Instance.ZeroInputValues();
                    _moveControlDisabled = true;
                }

                if (hidePickupParticles && Application.isPlaying)
                    foreach (ParticleSystem pickupParticles in FindObjectsOfType<ParticleSystem>())
                        if (pickupParticles.CompareTag("Pickup"))
                            pickupParticles.Stop();
                if (autoUpdateChildFont)
                {
                    UIFont[] uis = GetComponentsInChildren<UIFont>(true);
                    if (uis != null)
                        foreach (UIFont ui in uis)
                            ui.UpdateFont();
                }
                _isPlaying = true;
                // Outside play mode, only the playing flag and font updates apply. The director is
                // not evaluated or played.
                if (!Application.isPlaying)
                    return;

                if (playableDirector)
                {
                    // Looks for an active camera first, then falls back to an inactive one.
                    if (_tpc == null)
                        _tpc = FindObjectOfType<ThirdPersonCamera>();

                    if (_tpc == null)
                        _tpc = FindObjectOfType<ThirdPersonCamera>(true);

                    if (_tpc && useCinemachineBrain)
                    {
                        
                        // Only active brains count. The third person camera is disabled only when
                        // one is found, so there is always a camera in charge.
                        UnityEngine.Object[] cams = FindObjectsOfType(typeof(CinemachineBrain),false);
                        if (cams != null && cams.Length > 0)
                        {
                            _tpc.enabled = false;
                            ((CinemachineBrain)cams[0]).enabled = true;
                        }
                    }

                    // A draw distance of zero leaves grass alone. Otherwise the current distance
                    // is saved here and restored in GiveBackPlayerControl.
                    if (setGrassDrawDistance != 0)
                        _vegetationSystemPro = FindObjectOfType<AwesomeTechnologies.VegetationSystem.VegetationSystemPro>();

                    if (_vegetationSystemPro)
                    {
                        _previousGrassDrawDistance = _vegetationSystemPro.DrawDistance;
                        _vegetationSystemPro.DrawDistance = setGrassDrawDistance;
                        _vegetationSystemPro.UpdateGrassInstances(true);
                    }

                    // Applies the timeline at its current time at once, before the fade and Play.
                    playableDirector.Evaluate();

                    if (fadeScreenAtStart && FullscreenFade.Instance)
                        FullscreenFade.Instance.FadeIn(startFadeInTime, false, startFadeWaitTime, startFadeType);
                  

                    _isPlaying = true;
                    onPlayCallback?.Invoke();
                    // Vibration is only requested when the manager is available; otherwise
                    // _activeVibration stays null and ResetActiveVibration skips it.
                    if (vibrationTag != string.Empty)
                        _activeVibration = VibrationManager.Available ? VibrationManager.Inst.SetVibration(vibrationTag, transform, null, null) : null;
                    playableDirector.Play();

                    if (addToActiveCutsceneCount)
                    {
                        // _cutsceneAdded pairs this increment with exactly one decrement in
                        // GiveBackPlayerControl.
                        GameMain.Inst.ActiveCutsceneCount++;
                        _cutsceneAdded = true;
                    }

                    // The teleport happens after Play, and never in BirdMode.
                    if (onStartPlayerTeleportLocation && Player.Instance && !Player.Instance.BirdMode)
                        Player.Instance.transform.SetPositionAndRotation(onStartPlayerTeleportLocation.position, onStartPlayerTeleportLocation.rotation);
                
                    if (detachOnStart)
                        gameObject.transform.SetParent(null);
                    if (cutsceneStart) cutsceneStart.EvaluateAudioFaders();
                    if (matchCameraToGameCamera && Application.isPlaying && UnityEngine.Camera.main)
                    {

                        // Copies the main camera's pose and lens into the virtual camera so the
                        // first cutscene frame matches gameplay.
                        matchCameraToGameCamera.gameObject.transform.SetPositionAndRotation(UnityEngine.Camera.main.gameObject.transform.position,
                            UnityEngine.Camera.main.gameObject.transform.rotation);
                        
                        matchCameraToGameCamera.m_Lens.FieldOfView = UnityEngine.Camera.main.fieldOfView;
                        
                        matchCameraToGameCamera.m_Lens.NearClipPlane = UnityEngine.Camera.main.nearClipPlane;

                        matchCameraToGameCamera.m_Lens.FarClipPlane = UnityEngine.Camera.main.farClipPlane;
                    }
                   
                    if (setFOVOnCutsceneStart != 0 && UnityEngine.Camera.main)
                    {

                        // The third person camera object is switched off here and only switched
                        // back on by GiveBackPlayerControl when setFOVOnCutsceneStart is nonzero.
                        UnityEngine.Camera.main.gameObject.SetActive(true);
                        if (_tpc) _tpc.gameObject.SetActive(false);
                    }

                    if (pausePlayerUpdate && Application.isPlaying && Player.Instance)
                        Player.Instance.IsGameplayLocked = true;
                    if (toggleHUD && Application.isPlaying && Player.Instance && Player.Instance.HeadUpDisplay)
                        Player.Instance.HeadUpDisplay.gameObject.SetActive(false);
                    if (playableDirector && playableDirector.playableAsset && playableDirector.playableAsset is PlayableAsset asset)
                        Debug.Log(this.name + " starting for " + asset.length + " seconds!");

                }
                // The pause menu is blocked only while the current mode is InGameMode, and is
                // reopened in GiveBackPlayerControl.
                if (noPauseDuringCutscene && Application.isPlaying && GameMain.Inst._currentMode is InGameMode inGameMode)
                    inGameMode._allowPauseMenu = false;
            }
        }
        public void ResetActiveVibration()
        {
            if (_activeVibration != null)
            {
                VibrationManager.Remove(_activeVibration);
                _activeVibration = null;
            }
        }
        /// <summary>
        /// Seeks the director to its end instead of stopping it. The stop work only runs while
        /// _isPlaying, so a repeat call only re-seeks and clears vibration.
        /// </summary>
        public void StopDynamicTimeline()
        {
            if (playableDirector && playableDirector.time != playableDirector.duration)
                playableDirector.time = playableDirector.duration;
            ResetActiveVibration();

            if (_isPlaying)
            {
                // Marks the cutscene as played in the save, which later play calls check.
                if (linkDataBool != null && linkDataBool.IsValid)
                    linkDataBool.Value = true;

                if (setPositionAndRotationToZero && playableDirector && transform.parent)
                {
                    transform.parent.position = Vector3.zero;
                    transform.parent.rotation = Quaternion.identity;
                    transform.parent.localScale = Vector3.one;
                }

                // Control is given back before _isPlaying clears and before the callbacks, so
                // callbacks see the player restored.
                GiveBackPlayerControl();
                _isPlaying = false;
                stopCallback?.Invoke();
                onFinishCallback?.Invoke(this);
            }
        }

        // What the cutscene took from the player at its start goes back when it stops.
        public void GiveBackPlayerControl()
        {
            Player player = Player.Instance;
            if (player)
            {
                if (_moveControlDisabled)
                    player.EnableInput(true);
                if (pausePlayerUpdate)
                    player.IsGameplayLocked = false;
                if (toggleHUD && player.HeadUpDisplay)
                    player.HeadUpDisplay.gameObject.SetActive(true);
                if (onStopPlayerTeleportLocation)
                    player.transform.SetPositionAndRotation(onStopPlayerTeleportLocation.position, onStopPlayerTeleportLocation.rotation);
            }
            _moveControlDisabled = false;
            // The delayed god mode removal runs on GameMain, so it still completes if this object
            // is disabled or destroyed in the meantime.
            if (godMode && waitToDisableGodMode && Application.isPlaying && GameMain.Inst != null && GameMain.Inst.isActiveAndEnabled)
                GameMain.Inst.StartCoroutine(WaitToDisableGodMode());
            else if (godMode)
                GameManager.globalInvincible = false;
            // Decrements only if this instance incremented, so the shared count cannot drift from
            // repeat calls.
            if (_cutsceneAdded && GameMain.Inst != null)
            {
                GameMain.Inst.ActiveCutsceneCount--;
                _cutsceneAdded = false;
            }
            if (cutsceneEnd) cutsceneEnd.EvaluateAudioFaders();
            if (noPauseDuringCutscene && GameMain.Inst != null && GameMain.Inst._currentMode is InGameMode inGameMode)
                inGameMode._allowPauseMenu = true;
            if (_tpc)
            {
                if (useCinemachineBrain) _tpc.enabled = true;
                if (setFOVOnCutsceneStart != 0) _tpc.gameObject.SetActive(true);
            }
            if (_vegetationSystemPro && Application.isPlaying)
            {
                _vegetationSystemPro.DrawDistance = _previousGrassDrawDistance;
                _vegetationSystemPro.UpdateGrassInstances(true);
            }
        }
        /// <summary>
        /// Streaming is paused until the end of the frame. Without a ResourceManager, there is no
        /// wait and the object is disabled at once.
        /// </summary>
        public IEnumerator DisableGameObjectAtEndOfFrame()
        {
            if (ResourceManager.Available)
            {
                ResourceManager.Instance.Streaming = false;
                yield return new WaitForEndOfFrame();
                ResourceManager.Instance.Streaming = true;
            }
            if (disableGameObjectOnStop)
            {
                Debug.Log(this.name + " ending!");
                disableGameObjectOnStop.SetActive(false);
                if (selfDestroyOnStop)
                    Destroy(disableGameObjectOnStop);
            }
        }
        public IEnumerator WaitToDisableGodMode()
        {
            // Scaled time, so a slowed time scale lengthens the two seconds.
            yield return new WaitForSeconds(2);
            GameManager.globalInvincible = false;
        }
        public IEnumerator WaitToSelfDestory()
        {
            yield return new WaitForEndOfFrame();
            Destroy(gameObject);
        }
        /// <summary>
        /// Disabling mid-play rewinds the director to 0 and rebuilds its graph so the next play
        /// starts clean. Unlike StopDynamicTimeline, this path does not set the save flag or invoke
        /// callbacks.
        /// </summary>
        public override void OnDisable()
        {
            if (_isPlaying && playableDirector)
            {
                playableDirector.Stop();
                playableDirector.time = 0;
                playableDirector.RebuildGraph();
            }
            if (_isPlaying)
                GiveBackPlayerControl();
            _isPlaying = false;
            if (vibrationTag != string.Empty)
                ResetActiveVibration();
            base.OnDisable();

        }

        public override void OnDestroy()
        {
        }

        public void OnPreCull()
        {
            // Reapplied every frame while playing, so a draw distance changed elsewhere lasts at
            // most one frame.
            if (_isPlaying && _vegetationSystemPro && setGrassDrawDistance != 0)
                _vegetationSystemPro.DrawDistance = setGrassDrawDistance;
        }
        public void LateUpdate()
        {
            // Stops once time reaches or passes the duration, only when autoStopTimeline is set.
            if (_isPlaying && autoStopTimeline && playableDirector && playableDirector.time >= playableDirector.duration)
                StopDynamicTimeline();
            if (_isPlaying && _vegetationSystemPro && setGrassDrawDistance != 0)
                _vegetationSystemPro.DrawDistance = setGrassDrawDistance;
        }
        /// <summary>
        /// Activating the chained object is all that happens unless it is addressable. In that case
        /// its DynamicTimeline is also played directly.
        /// </summary>
        public void PlayChainedCutscene()
        {
            if (chainedCutsceneReference)
            {
                chainedCutsceneReference.SetActive(true);
                if (inAddressable)
                {
                    var dtl = chainedCutsceneReference.GetComponent<DynamicTimeline>();
                    if (dtl)
                        dtl.PlayDyanmicTimeline();
                }
            }
        }
        public IEnumerator WaitForForcedFinish()
        {
            // Set before the wait so the flag is visible for the rest of this frame. Disabling and
            // destruction follow at the end of the frame.
            _forceFinish = true;
            yield return new WaitForEndOfFrame();
            if (disableGameObjectOnStop != null)
            {
                disableGameObjectOnStop.SetActive(false);
            }
            if (selfDestroyOnStop) Destroy(gameObject);
        }
        public override void EnterTriggerAction()
        {
            // Without onlyTriggerOnce, leaving clears _triggered, so re-entering replays the
            // cutscene.
            if (!playOnPlayerEnterTrigger || (_triggered && onlyTriggerOnce))
                return;
            _triggered = true;
            PlayDyanmicTimeline();
        }
        public override void ExitTriggerAction()
        {
            // Leaving the trigger always stops the cutscene, however it was started.
            StopDynamicTimeline();
            _triggered = false;
        }
        public void OnDrawGizmos()
        {
            if (Application.isEditor)
            {
                if (setPositionAndRotationToZero && playableDirector)
                {
                    Gizmos.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1));
                    // Needs a parent on the director's object when setPositionAndRotationToZero is
                    // set. The 25-unit sphere marks the origin the parent is reset to.
                    Gizmos.DrawWireSphere(playableDirector.transform.parent.position, 25);
                }
                if (_teleportedDuring && duringCutscenePlayerTeleportLocation)
                {
                    Gizmos.matrix = Matrix4x4.TRS(duringCutscenePlayerTeleportLocation.transform.localPosition, Quaternion.identity, new Vector3(1, 1, 1));
                    Gizmos.DrawWireSphere(duringCutscenePlayerTeleportLocation.position, 25);
                }
                if (_teleportedDuring2 && duringCutscenePlayerTeleportLocation2)
                {
                    Gizmos.matrix = Matrix4x4.TRS(duringCutscenePlayerTeleportLocation2.transform.localPosition, Quaternion.identity, new Vector3(1, 1, 1));
                    Gizmos.DrawWireSphere(duringCutscenePlayerTeleportLocation2.position, 25);
                }
                if(unityEvents != null && unityEvents.Length > 0)
                    foreach (var e in unityEvents)
                    {
                        // Only the first persistent target of each event is checked, and drawn
                        // only when it is a SkinnedMeshRenderer.
                        if(e != null && e.unityEvent != null && e.unityEvent.GetPersistentEventCount() > 0 && e.unityEvent.GetPersistentTarget(0) && e.unityEvent.GetPersistentTarget(0) is SkinnedMeshRenderer s)
                        {
                            Gizmos.DrawWireMesh(s.sharedMesh, 0, s.transform.position, s.transform.rotation, new Vector3(3f, 3f, 3f));
                        }
                    }
            }

        }
        /// <summary>
        /// DynamicReferences binds nothing for AudioSource and Transform entries.
        /// </summary>
        public enum ComponentType
        {
            GameObject, CinemachineBrain, Animator, AudioSource, Transform
        }
        [Serializable]
        public class TimelineReference
        {
            public string referenceName;
            public ComponentType type;
        }
        [Serializable]
        public class VirtualCameraReference
        {
            public MUtility.TargetTransformType target;
            public string referenceName;
            public VirtualCameraTransformType type;
            public CinemachineVirtualCamera virtualCamera;
            [Tooltip("If this camera needs to be positioned locally relative to another GameObject")]
            [InspectorButton("Set Position", "SetPosition")]
            public Transform localPositionTransform;
            public bool matchRotation;
        }
        public enum VirtualCameraTransformType
        {
            LookAt, Follow
        }
    }
}
