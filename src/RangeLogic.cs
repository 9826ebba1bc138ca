/*
 * Drives the player's bow from aim input to release. While aim is held, Update runs the setup in
 * ToggleOnCrosshair once per aim: it takes the first stored arrow, sets the hand animation states
 * and nocks the arrow through the NockArrow setter. When aim is released, ToggleOffCrosshair
 * returns the arrow and restores the cursor, camera and colliders. StartBowPullBackSound chains
 * into StartHoldSound, FireArrow spawns a pooled projectile along the screen-centre ray, and
 * LateUpdate places the bow IK point ahead of the camera after animation. _crosshairsOn,
 * _triedGetArrowFromInventory and _currentNockedArrow are the state these calls share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using System.Linq;
using TPCamera;
using TalneRex.Input;

public partial class RangeLogic : MonoBehaviour
{
    #region Public 
    [Header("Aim Sensitivity")]
    [Tooltip("How big is the sphere we use to check for enemys when reducing sensitivity")]
    public float sensitivitySphereRadius;

    [Header("Aim Fudge")]
    [Tooltip("When aiming we use this radius to overlapSphere in front of the player. If an enemy is in here its an auto hit.")]
    public float immediateAreaOverlapRadius = 5.0f;

    [Header("Arrow Attachment Reference")]
    [Tooltip("The Arrows attachment point to the hand pulling it back.")]
    public Transform m_ArrowAttach;

    [Header("Camera Controller References")]
    [Tooltip("The Camera Controller for Over The Shoulder Aiming.")]
    public ThirdPersonCameraController m_OTSCamera;

    [Tooltip("The Layers to hit when doing the raycast for the arrow")]
    [Header("Raycasting Hit Layers")] public LayerMask m_RaycastHit;
    [Tooltip("The Layers to hit when doing the raycast for turnining sensitivity down over an enemy")]
    public LayerMask raycastHitOverEnemy;
    [Header("Cold Aim Shake")]
    [Tooltip("The lower the number the faster the shake")]
    [Range(0, 10)]
    public int coldShakeSpeed;
    /// <summary>
    /// Rewritten every Update: a value ping-ponging between 0 and 0.15 while the crosshair is on,
    /// otherwise 0.
    /// </summary>
    [HideInInspector] public float m_ColdAimAdd;

    [Header("Sounds")]
    public PoolNames.MasterAudioSound quiverDrawArrow;

    public PoolNames.MasterAudioSound bowTwangSound;

    [Header("Debug")]
    public bool overrideBowAim;
    public Vector3 bowAimOverridePoint;
    public PlaySoundResult _loadSound;
    public PlaySoundResult _undrawSound;
    public PlaySoundResult _pullBackSound;
    public PlaySoundResult _holdOverdrawSound;

    public Transform bowCamLookAt;

    public Projectile _currentNockedArrow;

    public LookAt _aimLookAt;

    /// <summary>
    /// Moved by 0.5 per CalculateCrosshairSize call toward 40 over an enemy, 10 just after a shot
    /// and 20 otherwise.
    /// </summary>
    public float _crosshairSize;
    public bool _crosshairsOn;

    // cache
    public Player _player;

    public Range _bow;

    /// <summary>
    /// Narrows the crosshair target to 10 until SetJustShotOff clears it 0.1 seconds later.
    /// </summary>
    public bool _justShot;

    public bool _exitIkInstantly;

    /// <summary>
    /// Guards the one-time arrow and hand setup in ToggleOnCrosshair; GetArrowFromInventory sets it
    /// and ToggleOffCrosshair clears it.
    /// </summary>
    public bool _triedGetArrowFromInventory;

    public bool _equip; // public with properties to make sure to trip crosshair in ik control class

    public bool Equip
    {
        get
        {
            return _equip;
        }
        set
        {
            if (_equip == value)
            return;
            _equip = value;
        }
    }

    public bool _nockArrow; // public with properties to make sure to trip crosshair in ik control class
    public bool NockArrow
    {
        get
        {
            return _nockArrow;
        }
        set
        {
            _nockArrow = value;
            // Compares against wasNocked rather than the old field value, so DoNock or DoUnNock
            // runs only on a real edge; setting true twice nocks once.
            if (_nockArrow != wasNocked)
            {
                if (_nockArrow)
                {
                    DoNock();
                }
                else
                {
                    DoUnNock();
                }
                wasNocked = _nockArrow;
            }

        }
    }


    // for nock animation
    public bool wasNocked;
    public bool _grounder;
    /// <summary>
    /// True for the delay passed to SetGrounder, which StartHoldSound sets to 0.5 seconds.
    /// </summary>
    public bool Grounder
    {
        get { return _grounder; }
    }
    /// <summary>
    /// Last bow IK attach position written by LateUpdate, which also copies it into the right-hand
    /// IK target.
    /// </summary>
    public Vector3 _randPos;
    #endregion

    #region Unity Callbacks

    public void Awake()
    {
        // Range is fetched from this same GameObject, so each _bow.GetComponent<RangeLogic>()
        // below returns this component.
        _bow = GetComponent<Range>();
        _player = Player.Instance;
        // Falls back to a scene search when the camera controller field is empty; Reset is also
        // Unity's editor callback, so adding the component fills the field there too.
        if (m_OTSCamera == null)
            Reset();
    }

    public void Reset()
    {
        m_OTSCamera = GameObject.FindObjectOfType<ThirdPersonCameraController>();
    }

    public Vector3 GetPointFromCameraRay(float distance)
    {
        var camRay = m_OTSCamera.MainCamera.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
        // Only the ray's direction is scaled and the camera origin is not added, so the result is
        // a direction rather than a world point; FireArrow uses it only through LookRotation,
        // where direction is all that matters.
        return camRay.direction * distance;
    }

    public Ray GetShootRay()
    {
        return m_OTSCamera.MainCamera.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
    }

    private Collider[] _overlapBuffer;

    /// <summary>
    /// Sized to the owner's collider count and reallocated only when that count changes. Every
    /// overlap query reports at most that many hits; for example, three owner colliders cap each
    /// query at three.
    /// </summary>
    private Collider[] GetOverlapBuffer()
    {
        int size = _bow.ownerComponent.colliders.Length;
        if (_overlapBuffer == null || _overlapBuffer.Length != size)
            _overlapBuffer = new Collider[size];
        return _overlapBuffer;
    }

    public bool IsImmediateAreaClear()
    {
        // The probe centre is 2 units ahead of the camera, dropped to the arrow spawn height so
        // the check follows the bow rather than the camera's height.
        Vector3 targetPos = m_OTSCamera.CamTransform.position + (m_OTSCamera.CamTransform.forward * 2.0f);
        targetPos.y = _bow.ProjectileSpawn.position.y;

        Collider[] buffer = GetOverlapBuffer();
        int hitCount = Physics.OverlapSphereNonAlloc(targetPos, immediateAreaOverlapRadius, buffer, ~0, QueryTriggerInteraction.Ignore);
        bool hitEnemy = false;

        for (int i = 0; i < hitCount; i++)
        {
            // Any hit collider with a Boss or Enemy among its parents marks the area as occupied;
            // once set, the flag cannot flip back.
            if (buffer[i].gameObject.GetComponentInParent<Boss>() == true || buffer[i].gameObject.GetComponentInParent<Enemy>() == true)
                hitEnemy = true;
        }

        return !hitEnemy;
    }

    public void FireArrow()
    {
        // Clearing this lets the next Update's ToggleOnCrosshair run again while aim is still
        // held, taking the branch that only refreshes the missile counter.
        _crosshairsOn = false;
        _player.arrowEventControl.ToggleOnCloth(); // to operate bone lock in this script
        bool clear = IsImmediateAreaClear();

        Quaternion targetRot = Quaternion.LookRotation(GetPointFromCameraRay(1000.0f));
        // Casts a 0.5-radius sphere along the screen-centre ray up to 500 units, on any layer,
        // with triggers ignored.
        bool hitObject = Physics.SphereCast(GetShootRay(), 0.5f, 500, ~0, QueryTriggerInteraction.Ignore);

        Projectile newProjectile = PathologicalGames.PoolManager.Pools[PoolNames.PoolManagerPoolNames.Projectiles.ToString()].Spawn(_bow.projectilePrefab.gameObject, _bow.ProjectileSpawn.position, _bow.ProjectileSpawn.rotation).GetComponent<Projectile>();
        newProjectile.ownerIdentity = _bow.ownerIdentity;
        // Keeps the new arrow from colliding with the shooter's own colliders.
        newProjectile.ExcludeCollisions(_bow.ownerComponent.colliders);

        // The arrow takes the camera aim when nothing hostile is close ahead or the sphere cast
        // hits something. With an enemy close and nothing hit, it keeps the spawn point's
        // rotation.
        if (clear || hitObject)
            newProjectile.transform.rotation = targetRot;

        newProjectile.OnFire();

        // Stops the draw and hold sounds started by StartBowPullBackSound and StartHoldSound.
        _pullBackSound.StopSound();
        _holdOverdrawSound.StopSound();
        _undrawSound.StopSound();
    }

    public void CalculateCrosshairSize()
    {
        if (_crosshairsOn)
        {
            Vector3 targetPos = m_OTSCamera.CamTransform.position + (m_OTSCamera.CamTransform.forward * 2.0f);
            targetPos.y = _bow.ProjectileSpawn.position.y;

            Collider[] buffer = GetOverlapBuffer();
            int hitCount = Physics.OverlapSphereNonAlloc(targetPos, immediateAreaOverlapRadius, buffer, ~0, QueryTriggerInteraction.Ignore);
            bool hitEnemy = false;

            for (int i = 0; i < hitCount; i++)
            {
                if (buffer[i].gameObject.GetComponentInParent<Boss>() == true || buffer[i].gameObject.GetComponentInParent<Enemy>() == true)
                    hitEnemy = true;
            }

            // Example: at size 20 with an enemy in the probe, the size grows 0.5 per call and
            // reaches 40 after 40 calls; when it is exactly on target, neither branch runs.
            if (_crosshairSize < (hitEnemy ? 40 : (_justShot ? 10 : 20)) && _crosshairsOn)
            {
                _crosshairSize += 0.5f;
            }
            else if (_crosshairSize > (hitEnemy ? 40 : (_justShot ? 10 : 20)))
            {
                _crosshairSize -= 0.5f;
            }
        }
    }

    public void ToggleCrosshairUpdate(bool toggle)
    {
        // Called every Update; with toggle false the offset snaps to 0 instead of easing out.
        m_ColdAimAdd = toggle ? Mathf.PingPong(Time.time * (float)coldShakeSpeed, 0.15f) : 0f;
    }

    public void ToggleOnCrosshair()
    {
        // Update calls this on each frame that aim is held, so this return limits the setup below
        // to once per aim start.
        if (_crosshairsOn)
            return;

        _crosshairsOn = true;
        CalculateCrosshairSize();

        // On the first pass of an aim, the arrow is fetched before NockArrow is set, because
        // DoNock reparents _currentNockedArrow and needs it assigned.
        if (!_triedGetArrowFromInventory)
        {
            GetArrowFromInventory();
            // moved from Range script since its needed here to handle crosshair better
            Equip = _bow.storedWeapon.bow.hand == Weapon.Bow.Hand.Right ? false : true;
            {
                _player.playerAnimEvents.FillAnimationStates();
            }
            _player.playerAnimEvents.UpdateHand(_bow.storedWeapon.bow.hand);
            _player.IKControl._pushBackArm = false;

            // Right-handed bows set the right hand to DEFAULT and left-handed ones to
            // BOW_AIM_BACK; any other hand value leaves both states unchanged.
            if (_bow.storedWeapon.bow.hand == Weapon.Bow.Hand.Right)
            {
                _player.playerAnimEvents.SetAnimationState(UberlightAnimationEvent.HAND_R_AND_BACK);
                _player.playerAnimEvents.SetAnimationState(_player.playerAnimEvents.rightHand, UberlightAnimationEvent.DEFAULT);
            }
            else if (_bow.storedWeapon.bow.hand == Weapon.Bow.Hand.Left)
            {
                _player.playerAnimEvents.SetAnimationState(UberlightAnimationEvent.HAND_L_AND_BACK);
                _player.playerAnimEvents.SetAnimationState(_player.playerAnimEvents.rightHand, UberlightAnimationEvent.BOW_AIM_BACK);
            }
            // it's better to handle the nock state here and use the nockarrow bool heavily since we no longer use the SetNockedReference
            // in weapon manager and we don't want to violate OCP and break the player's input method by creating a new one
            RangeLogic rlRef = _bow.GetComponent<RangeLogic>();
            // rlRef is this same component, since _bow shares its GameObject. The old reference is
            // released before nocking, and the new arrow's transform is passed in afterwards.
            if (rlRef != null)
            {
                UnuseNockedArrowReference();
                rlRef.NockArrow = true;
                UseNockedArrowReference(rlRef._currentNockedArrow.transform);
            }
            UI_HUD.inst.ShowWheel(UI_HUD.inst.bowWheel);
        }
        else
        {
            // Reached when aim is held but _crosshairsOn was cleared elsewhere, as FireArrow does;
            // only the counter text is refreshed before the cursor and camera settings are applied
            // again.
            UI_HUD.inst.weaponWheelUIGO.GetComponentInChildren<MissileCounterSlot>().SetMissileCounterText();
        }

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        // Controller index 2 is used while aiming and ToggleOffCrosshair restores 0; the collider
        // override follows the same pair of values.
        m_OTSCamera._activeController = 2;
        PauseUnpauseGame.WatchForPause();
        PlayerCollisionSettings.setPlayerColliderOverride(2);
        SetupAimLookAt(); // set as function to poll input in update since our controls are reversed
    }

    public void StartBowPullBack()
    {
    }

    public void StartBowPullBackSound()
    {
        _loadSound = MasterAudio.PlaySound(quiverDrawArrow.ToString());
        _pullBackSound = MasterAudio.PlaySound("player_bow_pullback");
        // Schedules StartHoldSound for the moment the pull-back clip ends, so the loop takes over
        // from it.
        Invoke(nameof(StartHoldSound), _pullBackSound.cachedClipLength);
    }

    public void StartHoldSound()
    {
        _loadSound = MasterAudio.PlaySound(quiverDrawArrow.ToString());
        _holdOverdrawSound = MasterAudio.PlaySound("player_bow_pullback_loop");

        RangeLogic rl = _bow.GetComponent<RangeLogic>();
        _player.playerAnimEvents.ArrowEventLoad();
        // Re-aims the look-at and raises Grounder for 0.5 seconds through the same component,
        // since _bow shares its GameObject.
        rl.SetupAimLookAt();
        rl.StartCoroutine(rl.SetGrounder(0.5f));

        // The FOV narrows to 12.5 unless the player's aim IK override is on; ToggleOffCrosshair
        // widens it back to 35.
        if (!_player.aimIKOverride)
            _player.CameraController.TransitionFov(12.5f, 10);
    }

    public void ToggleOffCrosshair()
    {
        // Update calls this on every frame that aim is not held, and nothing here returns early,
        // so each step must tolerate repeats; ReturnArrowToInventory, for example, returns when no
        // arrow is held. CalculateCrosshairSize does nothing here because the flag is already
        // false.
        _crosshairsOn = false;
        CalculateCrosshairSize();

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        m_OTSCamera._activeController = 0;
        PauseUnpauseGame.WatchForPause();
        PlayerCollisionSettings.setPlayerColliderOverride(0);
        _player.IKControl._attachedBow = false;

        // Lets the next ToggleOnCrosshair redo the arrow and hand setup.
        _triedGetArrowFromInventory = false;

        ReturnArrowToInventory();

        _bow.SetWeaponActive(false, false); // this didn't set to the proper hand without the last 2 params

        _player.IKControl._pushBackArm = false;
        _player.IKControl._ikGoalsStarted = false;
        _player.CameraController.TransitionFov(35, 10);
        _player.CameraController.TransitionFov(35, 10);
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// Reads the first stored ammo entry, so storedAmmo needs at least one. The arrow is attached
    /// to the pulling hand's point with a zeroed local pose, and the counter is refreshed from the
    /// stored count.
    /// </summary>
    public void GetArrowFromInventory()
    {
        // Give us an arrow and the default "handed" variant thats been stored with the Weapon Disabled:
        _currentNockedArrow = _bow.storedAmmo.keyValues[0].value;

        _currentNockedArrow.transform.SetParent(m_ArrowAttach);
        _currentNockedArrow.transform.localPosition = Vector3.zero;
        _currentNockedArrow.transform.localRotation = Quaternion.identity;

        _bow.UpdateAmmoCounter(_bow.storedAmmo.count);
        _triedGetArrowFromInventory = true;
    }

    public void ReturnArrowToInventory()
    {
        // With no arrow held there is nothing to return, so the repeated per-frame
        // ToggleOffCrosshair calls do nothing here.
        if (!_currentNockedArrow)
            return;

        _currentNockedArrow.transform.SetParent(null);
        // The parent is cleared before the arrow goes back into storage, and the reference is
        // dropped so the next aim fetches an arrow afresh.
        _bow.storedAmmo.AddItem(_currentNockedArrow);
        _bow.UpdateAmmoCounter(_bow.storedAmmo.count);
        _currentNockedArrow = null;
    }

    public void SetupAimLookAt()
    {
        if (m_OTSCamera == null)
            m_OTSCamera = FindObjectOfType<ThirdPersonCameraController>();

        // The look-at object is created once, under the camera's parent, and reused afterwards.
        if (!bowCamLookAt)
        {
            bowCamLookAt = new GameObject("Aim LookAt").transform;
            bowCamLookAt.parent = m_OTSCamera.transform.parent;
        }

        // Sets the camera's local position plus 500 units along its world forward, applied in the
        // parent's local space.
        bowCamLookAt.localPosition = m_OTSCamera.transform.localPosition + m_OTSCamera.CamTransform.forward * 500.0f;

        // The animation look-at target is snapped to the new point before the transform is handed
        // over.
        _player.playerAnimEvents.aimLookAt.transform.position = bowCamLookAt.position;
        _player.playerAnimEvents.ToggleBowAimLookAt(bowCamLookAt);
    }

    public void DoNock()
    {
        // StopCoroutine with a name stops only coroutines started on IKControl by that name
        // string.
        _player.IKControl.StopCoroutine(nameof(_player.IKControl.SetClothOneWay));
        Invoke(nameof(_player.arrowEventControl.ToggleOnCloth), 0.1f);  // enable cloth lock on the hand. See funciton in playeranim for explanation

        // The right-hand nock transform wins when both are set; with neither set, the arrow keeps
        // its current parent but still gets the zeroed local pose below.
        if (_bow.rightHandNockedTransform)
        {
            _currentNockedArrow.transform.parent = _bow.rightHandNockedTransform;
        }
        else if (_bow.leftHandNockedTransform)
        {
            _currentNockedArrow.transform.parent = _bow.leftHandNockedTransform;
        }

        _currentNockedArrow.transform.localPosition = Vector3.zero;
        _currentNockedArrow.transform.localEulerAngles = Vector3.zero;
        _currentNockedArrow.ToggleArrowWork(true);
    }

    public void DoUnNock()
    {
        _player.IKControl.StopCoroutine(nameof(_player.IKControl.SetClothOneWay));
        _player.arrowEventControl.ToggleOffCloth();// disable cloth lock on the hand. See funciton in playeranim for explanation


        // Undoes DoNock's reparent, putting the arrow back on the pulling-hand attach point; this
        // needs _currentNockedArrow to be set.
        _currentNockedArrow.transform.parent = m_ArrowAttach; // parent back onto the offhand - stretching the bow
        _currentNockedArrow.transform.localPosition = Vector3.zero;
        _currentNockedArrow.transform.localRotation = Quaternion.identity;


        _currentNockedArrow.ToggleArrowWork(false);

    }

    public IEnumerator SetGrounder(float time)
    {
        // Overlapping runs each clear the flag when their own wait ends, so an earlier run can
        // lower it before a later one finishes.
        _grounder = true;
        yield return new WaitForSeconds(time);
        _grounder = false;
    }

    // call each time we equip and unequip a weapon
    public void DoEquip()
    {
        // Cleared on equip; DoUnequip and SetJustShotOff set it.
        _exitIkInstantly = false;
    }

    public void DoUnequip()
    {
        _exitIkInstantly = true;
    }

    public void ReduceSensitivityOverEnemy()
    {
        if (!_crosshairsOn)
            return;

        Vector3 targetPos = m_OTSCamera.CamTransform.position + (m_OTSCamera.CamTransform.forward * 2.0f);
        targetPos.y = _bow.ProjectileSpawn.position.y;

        // Unlike the other probes, this one filters by the raycastHitOverEnemy layers and uses the
        // default trigger setting, but it shares the same buffer capped at the owner's collider
        // count.
        int hitCount = Physics.OverlapSphereNonAlloc(targetPos, sensitivitySphereRadius, GetOverlapBuffer(), raycastHitOverEnemy);

        // Eases sensitivity toward 0.05 over targets and back toward 0.2 otherwise; at a deltaTime
        // of 0.016, each frame closes 8% of the gap.
        if (hitCount > 0)
            m_OTSCamera.Sensitivity = Mathf.Lerp(m_OTSCamera.Sensitivity, 0.05f, Time.deltaTime * 5);
        else
            m_OTSCamera.Sensitivity = Mathf.Lerp(m_OTSCamera.Sensitivity, 0.2f, Time.deltaTime * 5);
    }

    public void Update()
    {
        // Runs every frame but returns at once unless the crosshair is on.
        ReduceSensitivityOverEnemy();

        // Exactly one of the two toggles runs each frame.
        if (_providedInput.aim)
        {
            ToggleOnCrosshair();
        }
        else if (!_providedInput.aim)
        {
            ToggleOffCrosshair();
        }

        {
            ToggleCrosshairUpdate(_crosshairsOn);
        }
    }

    public IEnumerator SetJustShotOff()
    {
        yield return new WaitForSeconds(0.1f);
        _justShot = false;
        // If aim is already off when the 0.1 seconds pass, IK is told to exit instantly.
        if (!_crosshairsOn)
            _exitIkInstantly = true;
    }

    public void LateUpdate()
    {
        // Runs in LateUpdate so it overrides the animated pose. The attach point sits 0.2 units
        // ahead of the camera while cloth lock state is 1, and 0.5 units ahead otherwise.
        if (_player.IKControl._bowIKAttachPoint)
        {
            // operates whenever cloth lock state is on, otherwise calculation is skipped
            if (_player.clothLockState == 1)
            {

                _player.IKControl._bowIKAttachPoint.position = _player.CameraController.CamTransform.position + _player.CameraController.CamTransform.forward.normalized * 0.2f;
                _randPos = _player.IKControl._bowIKAttachPoint.position;
            }
            else
            {
                _player.IKControl._bowIKAttachPoint.position = _randPos = _player.CameraController.CamTransform.position + _player.CameraController.CamTransform.forward.normalized * 0.5f;
                _randPos = _player.IKControl._bowIKAttachPoint.position;
            }
        }

        if (_crosshairsOn)
        {
            CalculateCrosshairSize();
        }

        // Right-hand IK stops operating while cloth lock is 1, and its target follows the attach
        // point chosen above.
        if (_player.IKControl._rhInfo != null)
        {
            _player.IKControl._rhInfo.operate = _player.clothLockState != 1;
            _player.IKControl._rhInfo.targetPosition = _randPos;
        }
    }


    #endregion
}
