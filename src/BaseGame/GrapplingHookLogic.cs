using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DarkTonic.MasterAudio;
using TalneRex;
using TalneRex.Objects;
using TPCamera;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class GrapplingHookLogic : MonoBehaviour
{
    public enum ShotStage { None, CheckShot, CheckShotAllowed, AnimateShot, PullPlayer, ReelBack }

    public ShotStage _shotStage = ShotStage.None;

    [Header("Hook Shot Settings")]
    public float attachRadius = 3;
    public float handlePercentage = .3f;
    [Tooltip("How much to lower the sensitivity of camera movement when aiming, 0 = not moveable, 1 = normal")]
    public float sensitivity = 0.8f;
    public float hookshotSurfaceDistance = 0.5f;
    public float backOffsetForClimb = 1f;
    public float heightOffsetForClimb = 2f;
    public float distanceCheckForClimb = 1.72f;
    public float missRopeDistance = 0.4f;
    public LayerMask hitLayers;

    [Header("Animation")]
    public AnimationCurve acceleration;
    public float radialBlurSpeed;
    public float radialBlurStrength;

    [Header("UI")]
    public float crosshairSize = 64f;
    public Color hitColor = Color.white;
    public Color missColor = Color.white;

    [Header("Sound")]
    public PoolNames.MasterAudioGroupNames hookShotRopeRelease;
    public PoolNames.MasterAudioGroupNames hookShotRopeLoop;
    public PoolNames.MasterAudioGroupNames hookShotAttach;
    public PoolNames.MasterAudioGroupNames hookShotMiss;
    public PoolNames.MasterAudioSound hookshotClimbAttach;
    public float ropeLoopWaitTime = .1f;
    public bool _missSoundPlayed;

    [Header("Effects")]
    public PoolNames.PoolManagerObj onAttachEffect;

    [Header("Camera Controllers")]
    [Tooltip("The Camera Controllers while in HookShot Mode.")]
    public ThirdPersonCameraController OTSCamera;
    public ThirdPersonCameraController pullCamera;

    [Header("Obstruction Settings")]
    public float initialCheckRadius = .5f;
    public float stopCastingDistance = .4f;
    public float minimumHitDistance = .5f;
    public LayerMask obstructionHitLayers;
    public int sphereCastCount = 20;
    [Tooltip("Only use the obstruction settings on these tags.")]
    public string[] obstructionTimeTags;
    public string[] obstructionTimeBodyTags;
    [Tooltip("If the obstruction lasts longer than this then disconnect. So it doesn't disconnect from minor stuff.")]
    public float obstructionTime = .75f;
    public float _obstructionTimer;

    [Header("AutoAim Settings")]
    public float autoAimRadius = 5f;
    public float autoAimMinDistance = 7f;
    [Range(-1f, 1f)]
    public float autoAimMinDot = 0.2f;

    [Header("Pull Physics")]
    public float characterUpMult = 1f;
    public float characterOverallForce = 1f;
    public float itemUpMult = 1f;
    public float maxPullMassPower = 1f;

    public GrapplingHookRope _rope;
    public Vector3[] _points;
    public float _obstructionEndT;
    public Player _player;
    public GrapplingHook _grapplingHook;
    public AttachPoint _following;
    public float _walkerTime;
    public float _hitDistance;
    public float _curDistance;
    public float _timer;
    public float _shootingWalkerTime;
    public float _shootingCurDistance;
    public float _reelingWalkerTime;
    public float _reelingCurDistance;

    public bool Equip { get; set; }
    public bool Aim { get; set; }

    public Vector3 _start;
    public Vector3 _startHandle;
    public Vector3 _endHandle;
    public Vector3 _end;

    public Transform grapplingHookCamLookAt;
    public LookAt _aimLookAt;
    public CameraEffectsManager _cameraEffectsMgr;
    public Camera _mainCamera;
    public PlaySoundResult _ropePullLoop;
    public PlaySoundResult _ropeExtendLoop;
    public PlaySoundResult _ropeRelease;

    public Transform _hitGrapplingHookSpot;
    public float _textureAdjustment;
    public float _startHandleDistance;
    public Ray _startRay;
    public float _playerDistance;
    public bool _hitClimbArea;
    public Character _hitCharacter;
    public Rigidbody _hitRigidbody;
    public PuzzleDamageableObject _hitPuzzleObject;
    public bool _justShot;

    public List<Renderer> glowRenderers;
    public List<float> glowRendererTimers;

    public Controls _controls;

    public GameObject _grabParent;

    public bool _equip;
    public bool _shouldAim;
    public bool _aiming;
    public bool _autoAim;
    public bool _grounder;

#region Health
    public void EnsureFollowing()
    {
        if (_following == null)
        {
            if (Player.Instance.AttachPoints.Count > 0)
            {
                _following = null;
                foreach (AttachPoint ap in Player.Instance.AttachPoints)
                {
                    Item itm = ap.CurrentItem;
                    if (itm != null && itm.Type == Item.ItemType.Mobility)
                    {
                        _following = ap;
                        break;
                    }
                }
                if (_following == null)
                    _following = Player.Instance.ItemAttachPointFollowingID;
                _grapplingHook = _following.currentItem as GrapplingHook;
            }
        }
    }
#endregion

    #region Health
        
        public void OnHealthChange(float maxHealth, float prevHealth, float curHealth)
        {
        }
        #endregion

        #region Inventory
        public void DoEquip()
    {
    }
    public void DoUnequip()
    {
    }
    public void ToggleOffGrapplingHookCrosshair()
    {
    }
    public void ToggleOnGrapplingHookCrosshair()
    {
    }
    #endregion

    #region Aiming
    public void DoAim()
    {
        if (!_aiming)
        {
            _ropeRelease = MasterAudio.PlaySound3DFollowTransform(hookShotRopeRelease.ToString(), transform);
        }

        _aiming = true;
        _shouldAim = false;
        if (!GrapplingHookMod.hookshotCrosshair)
        {
            ToggleOnGrapplingHookCrosshair();
        }
    }
    public void DoUnAim()
    {
        _aiming = false;
        if (!GrapplingHookMod.hookshotCrosshair)
        {
            ToggleOffGrapplingHookCrosshair();
        }
    }
    public void Awake()
    {
        _player = gameObject.GetComponentInParent<Player>();
        if (_controls == null)
            _controls = ControlsCache.Instance.Find("GameSetting");
    }
    #endregion

    #region Monobehavior
    public void Start()
    {
        EnsureFollowing();

        _aimLookAt = OTSCamera.GetComponent<LookAt>();
        _cameraEffectsMgr = OTSCamera.GetComponent<CameraEffectsManager>();
        _cameraEffectsMgr.enabled = true;
        _cameraEffectsMgr.radialBlur.Strength.Override(0f);

        _player.stats.current.health.OnValueChange += OnHealthChange;
        GameMain.inst.lastUpdate.onLastLateUpdate += PostLateUpdate;

        _playerDistance = .25f;
    }

    public void OnDestroy()
    {
        if (_player != null && _player.stats.current.health != null)
            _player.stats.current.health.OnValueChange -= OnHealthChange;
        if (GameMain.inst != null)
            GameMain.inst.lastUpdate.onLastLateUpdate -= PostLateUpdate;
    }

    public void Reset()
    {
        if (_aimLookAt != null)
            _aimLookAt.target = gameObject.transform;

        if (_rope != null)
            _rope.enabled = false;
        _shotStage = ShotStage.None;
        _shouldAim = false;
        _aiming = false;
        _autoAim = false;
        _reelingWalkerTime = 0f;
        _walkerTime = 0f;
        _shootingWalkerTime = 0f;
        _shootingCurDistance = 0f;
        _reelingCurDistance = 0f;
        _curDistance = 0f;
        _obstructionEndT = 0f;
        _obstructionTimer = 0f;

        _player.SetJustShotGrapplingHook(false);

        ToggleOffGrapplingHookCrosshair();
    }
#endregion

    #region RandomCalcs
    public bool CalculateSurfaceNormal(RaycastHit inHit, Ray inRay, out Vector3 outNormal)
    {
        outNormal = Vector3.up;

        if (inHit.collider != null)
        {
            var meshCol = inHit.collider as MeshCollider;

            if (meshCol == null || meshCol.convex)
            {
                outNormal = inHit.normal;
                return true;
            }
            else
            {
                var mesh = meshCol.sharedMesh;

                if (mesh != null)
                {
                    var normals = mesh.normals;
                    var triangles = mesh.triangles;

                    var n0 = normals[triangles[inHit.triangleIndex * 3 + 0]];
                    var n1 = normals[triangles[inHit.triangleIndex * 3 + 1]];
                    var n2 = normals[triangles[inHit.triangleIndex * 3 + 2]];

                    var baryCenter = inHit.barycentricCoordinate;

                    var interpolatedNormal = new Vector3(n0.x * baryCenter.x + n1.x * baryCenter.y + n2.x * baryCenter.z,
                                             n0.y * baryCenter.x + n1.y * baryCenter.y + n2.y * baryCenter.z,
                                             n0.z * baryCenter.x + n1.z * baryCenter.y + n2.z * baryCenter.z).normalized;

                    interpolatedNormal = inHit.transform.TransformDirection(interpolatedNormal);
                    outNormal = interpolatedNormal;
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsObstructionTimeTag(string inTag)
    {
        bool isOT = false;

        for (int i = 0; i < obstructionTimeTags.Length; i++)
        {
            if (inTag == obstructionTimeTags[i])
            {
                isOT = true;
                break;
            }
        }

        return isOT;
    }
    public bool IsObstructionTimeBodyTag(string inTag)
    {
        bool isOT = false;

        for (int i = 0; i < obstructionTimeBodyTags.Length; i++)
        {
            if (inTag == obstructionTimeBodyTags[i])
            {
                isOT = true;
                break;
            }
        }

        return isOT;
    }
    #endregion

    #region HandleShot

    public void CheckShot()
    {
        RaycastHit hit;
        Vector3 inFire = Camera.main.transform.forward;
        _hitClimbArea = false;
        _hitCharacter = null;
        _justShot = false;

        if (Physics.Raycast(Camera.main.transform.position, inFire, out hit, Mathf.Infinity, hitLayers))
        {
            _obstructionEndT = hit.distance;

            _start = _player.GrapplingHookCenterPos ? _player.GrapplingHookCenterPos.position : _grapplingHook.ropeStart.position;

            _end = hit.point;

            string tag = hit.collider.tag;

            if (IsObstructionTimeBodyTag(tag))
            {
                var go = hit.collider.transform.gameObject;
                var rigidBody = go.GetComponentInParent<Rigidbody>();

                _hitCharacter = go.GetComponentInParent<Character>();
                _hitRigidbody = go.GetComponentInParent<Rigidbody>();

                if (rigidBody)
                {
                    _hitRigidbody = rigidBody;
                }
                else
                {
                    _hitGrapplingHookSpot = hit.collider.transform.root.GetComponentInChildren<GrapplingHookActivate>().HookPointTransform();
                    _hitClimbArea = true;
                }

            }
            else if (IsObstructionTimeTag(tag))
            {
                _hitGrapplingHookSpot = hit.collider.transform;
            }

            var camInter = _player.GetComponentInChildren<Camera>().transform;

            var parent = _player.gameObject.transform;

            var camPos = camInter.position;
            var endPosDist = Vector3.Distance(_end, camPos);
            var playerPosDist = Vector3.Distance(parent.position, camPos);

            _justShot = endPosDist > playerPosDist;
        }
        else
        {
            _start = _player.GrapplingHookCenterPos ? _player.GrapplingHookCenterPos.position : _grapplingHook.ropeStart.position;
            _end = _start + (inFire * 100f);
        }

        _shotStage = ShotStage.CheckShotAllowed;
        _justShot = _justShot && !(_hitCharacter || _hitClimbArea);
    }

    public bool CheckEnoughRoom(Vector3 inBodyUp, Vector3 inBodyForward, Vector3 inBodyPosition, bool inAttachLeftHandDynamic)
    {
        var normal = Vector3.zero;

        //Get the wall normal, so we know what we're about to climb
        RaycastHit startHit;
        Physics.Raycast(_startRay, out startHit, Mathf.Infinity, hitLayers);
        CalculateSurfaceNormal(startHit, _startRay, out normal);

        //Get Starting Position to move from
        var cross = Vector3.Cross(inBodyUp, normal);
        var startHandlePos = inBodyPosition + (inAttachLeftHandDynamic ? -cross : cross);

        var hit = startHit.point;
        var startHandleDist = _startHandleDistance;
        var checkTop = startHandlePos + (inBodyUp * (heightOffsetForClimb + (_player._controls.Crouching ? 0.5f : 0f)));
        var checkBot = startHandlePos + (inBodyUp * (-heightOffsetForClimb + (_player._controls.Crouching ? -1f : 0f)));
        var forwardDown = inBodyForward * startHandleDist;
        var checkTopForward = startHandlePos + forwardDown + inBodyUp * heightOffsetForClimb;
        var checkBotForward = startHandlePos + forwardDown + inBodyUp * -heightOffsetForClimb;

        //Draw a wall in front of us
        if (Debug.isDebugBuild)
        {
            Debug.DrawLine(startHandlePos, hit, Color.blue);
            Debug.DrawLine(checkTop, checkBot, Color.blue);
            Debug.DrawLine(checkTopForward, checkBotForward, Color.blue);
        }

        //Determines if there's nothing in front of us. 
        var noHit = !(Physics.Linecast(startHandlePos, hit) || Physics.Linecast(checkTop, checkBot) ||
            Physics.Linecast(checkTopForward, checkBotForward));

        return noHit;
    }

    public void AnimateShot()
    {
        if (_shootingWalkerTime == 0f)
        {
            if (GrapplingHookMod._ropeSetting == 1)
            {
                SetLineTextureScale();
                _ropeExtendLoop = MasterAudio.PlaySound3DFollowTransform(hookShotRopeLoop.ToString(), transform);
            }

        }

        _shootingWalkerTime = _shootingWalkerTime >= 1f ? 1f : _shootingWalkerTime + (Time.deltaTime / Mathf.Max(.05f, _grapplingHook._charge.maxPowerTime));


#if UNITY_EDITOR

        var item = _player.GetComponent<Player>().itemModel;

        if (item != null)
        {
            var width = item.RopeRenderer.widthMultiplier;
            var count = (this.glowRenderers.Count / 2) + 2;
            var arr = new Vector3[count];

            var hook = _hitGrapplingHookSpot;

            if (hook)
            {
                var pTrans = _player.transform;

                var defiCam = Player.Instance.DeficatedCam;

                var itAng = pTrans.forward;
                var rayStart = new Ray(defiCam.transform.position, itAng);

                var endPos = rayStart.GetPoint(Vector3.Distance(rayStart.origin, _start));

                arr[0] = endPos;
                arr[1] = item.HandMotionRenderer.transform.position;

                var t = _start + ((_startHandle - _start) * 0.4f);

                for (int i = 2; i < count - 1; i++)
                {
                    var pos = Vector3.Lerp(t, hook.position, Mathf.Min(_shootingWalkerTime, 1f)).WithRandom(Vector3.one * width);

                    arr[i] = pos;
                }

                arr[count - 1] = hook.position;

                var dist = 10f;

                int sIx = 0;

                for (int i2 = 1; i2 < count; i2++)
                {
                    var d = Vector3.Distance(arr[i2 - 1], arr[i2]);
                    if (d < dist)
                    {
                        dist = d;
                        sIx = i2;
                    }
                }

                _rope.SetPositions(arr, arr[sIx - 1]);
            }
        }
#endif
    }

    public void SetLineTextureScale()
    {
        // if we know the hitGrapplingHookSpot then we know where the line should end
        if (_hitGrapplingHookSpot != null)
        {
            var ropeSetting = GrapplingHookMod._ropeSetting;

            if (ropeSetting == 2)
            {
                _textureAdjustment += Time.deltaTime;
            }
            else if (ropeSetting == 1)
            {
                _textureAdjustment += Mathf.PingPong(Time.deltaTime, 1) * 2;
            }
        }
    }
    #endregion
    #region LinesAndStuff

    public bool CheckForObstructions(float obEndT, bool shooting, bool inTryClimb)
    {
        RaycastHit hit;
        var posx = _start - PGameStatics.SafeNormalized(_end - _start) * initialCheckRadius;
        var forwardForSphereCast = PGameStatics.SafeNormalized(_end - posx);
        /// this is when we stop casting and test the wall status to determine if we can actually grapple onto this wall.
        var tempAttach = obEndT - stopCastingDistance;


        for (int i = 0; i < sphereCastCount; i++)
        {


            // cast a sphere down the forward vector of the hookshot (to detect walls)
            if (Physics.SphereCast(posx, .5f, forwardForSphereCast, out hit, obEndT + .6f,
                obstructionHitLayers))
            {
                //save the distance
                _hitDistance = hit.distance + 0.6f;

                //Keep track of this collider for grapple point stuff.
                _hitGrapplingHookSpot = hit.collider.transform;
            }

            // if we are within the allowed targeting distance
            if (hit.collider != null && _hitDistance <= tempAttach)
            {
                _start = posx + forwardForSphereCast * _hitDistance;
                _hitGrapplingHookSpot = hit.collider.transform;

                if (Debug.isDebugBuild)
                {
                    Debug.Log("Trying To Connect To: " + _hitGrapplingHookSpot.name);
                }

                var posMag = (posx - transform.position).magnitude;
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Pos Magnitude: " + posMag);
                }

                if (!shooting && posMag <= minimumHitDistance * 2)
                {
                    return false;
                }

                // find a walkable normal

                var isEnough = CheckEnoughRoom(_player.transform.up, _player.transform.forward, _endHandle, _hitClimbArea);

                if (isEnough || inTryClimb)
                {
                    if (shooting && GrapplingHookMod._ropeSetting == 1)
                        _ropeRelease = MasterAudio.PlaySound3DFollowTransform(hookShotAttach.ToString(), transform);

                    _missSoundPlayed = false;
                    if (shooting && (inTryClimb || _hitClimbArea) && !_hitCharacter)
                    {
                        _grounder = true;
                        _player.gameObject.transform.position = _player.gameObject.transform.position + new Vector3(0f, 0.5f, 0f);

                        var modelForward = _player.itemModel.transform.forward;
                        var transformForward = _player.transform.forward;

                        var angle = Vector3.Angle(modelForward, transformForward);

                        if (angle > 90f)
                            angle = -180f + angle;

                        var axe = Vector3.Cross(transformForward, modelForward).normalized;

                        var vector3 = new Vector3(axe.x * angle, axe.y * angle, axe.z * angle);
                        Debug.Log("V3: " + vector3);

                        _player.transform.RotateAround(_player.transform.position, vector3, angle);
                    }
                    return true;

                }
                else
                {
                    if (GrapplingHookMod._ropeSetting != 0)
                    {
                        if (!_missSoundPlayed)
                        {
                            _missSoundPlayed = true;
                            MasterAudio.StopBus("GH_Loop_Bus");
                            _ropeExtendLoop = MasterAudio.PlaySound3DFollowTransform(hookShotMiss.ToString(), transform);
                        }
                    }
                }
            }




            // move forward and cast another sphere forward towards the end position.
            _shootingCurDistance = Mathf.Min(_shootingCurDistance + 0.05f, 2f);
            _playerDistance = Mathf.Min(_playerDistance + 0.5f, 10f);
            _start = Vector3.Lerp(_grapplingHook.ropeStart.position, _endHandle, _shootingCurDistance);
        }
        _start = _startHandle;
        return false;


    }



    #endregion
    #region Movement Stuff

    public void PullPlayer()
    {
        var hookPoint = _hitGrapplingHookSpot.transform;
        var hookPos = hookPoint.position;

        var inbetween = Vector3.Lerp(_start, hookPos, _obstructionEndT / 100f);

        var posMag = (transform.position - inbetween).magnitude / 10; //Magnitude of player position and wall hit.

        var pProgress = Vector3.zero;
        var useAdj = false;

        // move self
        if (_hitCharacter != null)
        {
            var item = _player.QueryAttachPoints(AttachPoint.LeftHand);
            var useItem = item == null;
            var player = _player;
            var actAdj = useItem ? 0.1f : 0.6f;

            var velocityAdj = posMag + (2f * (_obstructionEndT / 100));
            var actorPos = player.transform.position;
            var tranForward = hookPos - actorPos;
            var velocity = velocityAdj * (Mathf.Max(.01f, actAdj) * (tranForward * Time.deltaTime)) * 300;

            pProgress = velocity;

            useAdj = true;
        }
        else
        {
            _grounder = true;
            var itemRig = _player.itemModel.GetComponent<Rigidbody>();
            var pRig = _player.RefAllRigs.HipPartial;

            var itemPos = itemRig ? itemRig.position : _player.itemModel.transform.position;
            var playerPos = pRig ? pRig.position : _player.transform.position;

            var toItemNorm = PGameStatics.SafeNormalized(itemPos - playerPos);
            var item2playerAdj = Mathf.Max(.01f, Time.deltaTime * 0.5f) * PGameStatics.SafeNormalized(hookPos - transform.position);
            var charUpAdj = Mathf.Max(.01f, Time.deltaTime * 0.5f) * characterUpMult * Vector3.up;
            var pCString = _player.CharacterString.transform.position;
            var pPosZ = new Vector3(pCString.x, 0f, pCString.z);

            var extForce = Vector3.Min(0.5f * (Vector3.one * Physics.gravity.magnitude), Vector3.Distance(_grapplingHook.ropeStart.position, pPosZ) * toItemNorm);

            if (pRig)
            {
                pRig.AddForce(extForce, ForceMode.Force);

                if (itemRig)
                {
                    itemRig.AddForce((Mathf.Min(Vector3.Distance(hookPos, transform.position), maxPullMassPower) * item2playerAdj) + (itemUpMult * charUpAdj), ForceMode.VelocityChange);
                }
            }
            else
            {
                Vector3 hookPlayerDist = Mathf.Min(Vector3.Distance(hookPos, transform.position), maxPullMassPower) * item2playerAdj;
                Vector3 beforeAdjust = _player.CharacterString.position;
                _player.CharacterString.position = beforeAdjust + ((hookPlayerDist + charUpAdj) * characterOverallForce);

            }
        }

        if (!GrapplingHookMod._hookSetting && !useAdj)
        {
            _player.transform.position = Vector3.MoveTowards(_player.transform.position, hookPoint.transform.position, 30f);
        }
        else
        {
            if (useAdj)
            {

                _player.transform.position += Mathf.Min(acceleration.Evaluate(_walkerTime), 1) * pProgress;
            }
        }

        _walkerTime += Time.deltaTime / 5f;

        if (Vector3.Distance(hookPoint.transform.position, transform.position) < 0.5f)
        {
            _shotStage = ShotStage.None;
            _playerDistance = 0.25f;

            EndGrapplingHook(true, false);

            return;
        }
        _reelingCurDistance = Mathf.Max(_reelingCurDistance - (Time.deltaTime / 4), 0);
    }

    public void OffsetPlayer()
    {
        var tran = transform;
        var trPos = tran.position;
        var tranUp = tran.up;

        var checkUp = Check(trPos, tranUp);
        var checkHValue = checkUp > 3 && checkUp < 8;

        var checkFwd = Check(trPos, tran.forward);
        var checkBwd = Check(trPos, -tran.forward);

        if (checkHValue || (checkFwd > 0))
        {
            _player.transform.position -= tranUp * 0.15f * Time.deltaTime;
        }

        if (checkBwd > 0)
        {
            _player.transform.position += tranUp * 0.15f * Time.deltaTime;
        }
    }

    public void EndGrapplingHook(bool goalReached, bool wasShooting)
    {
        _shouldAim = false;
        _shotStage = ShotStage.None;

        _hitGrapplingHookSpot = null;
        _hitCharacter = null;
        _hitRigidbody = null;

        _cameraEffectsMgr.radialBlur.Strength.Override(0f);

        if (_rope != null && !wasShooting)
            _rope.enabled = false;

        EndAllRopeSound();

        _controls.Grounded = false;
        _grounder = false;

        Player.Instance.velocity = Vector3.zero;

        _playerDistance = 0.25f;
        EndGrapple();
    }

    public void EndAllRopeSound()
    {
        MasterAudio.StopBus("GH_Loop_Bus");
        _ropeExtendLoop = MasterAudio.PlaySound3DFollowTransform(hookShotRopeRelease.ToString(), transform);
    }
    #endregion
    public void ReelBack()
    {
        _reelingWalkerTime = _reelingWalkerTime >= 1f ? 1f : _reelingWalkerTime + Time.deltaTime / 4;

        if (_reelingWalkerTime >= 1f)
        {
            EndGrapplingHook(false, false);
        }
    }

    #region AutoAim
    public void FireGrapplingHook()
    {
        _controls.FreeNinja = false;
        _controls.ForceRelease = false;
        _controls.FreeClimbing = false;
        _shotStage = ShotStage.CheckShot;
    }
           #endregion 
    public void CalculateCrosshair()
    {
    }

    public void SetupAimLookAt()
    {

    }

    #region Camera
    public void ChangeCamera(CameraType camera)
    {
        if (camera == CameraType.None)
        {
            OTSCamera.LookAtTarget = null;
            pullCamera.LookAtTarget = null;
        }
        else if (camera == CameraType.OverTheShoulder)
        {
            OTSCamera.LookAtTarget = gameObject.transform;
        }
        else if (camera == CameraType.Pull)
        {
            pullCamera.LookAtTarget = transform;
            pullCamera.CamTarget = _hitGrapplingHookSpot;
        }
    }

    public enum CameraType { None, OverTheShoulder, Pull }
#endregion
    public IEnumerator SetJustShotOff()
    {
        yield return new WaitForSeconds(GrapplingHookMod._grappleTime);
        _player.SetJustShotGrapplingHook(false);
    }

    public IEnumerator SetGrounder(float time)
    {
        _grounder = true;
        yield return new WaitForSeconds(time);
        _grounder = false;
    }

    public bool Grounder
    {
        get { return _grounder; }
    }

    public void AutoAim()
    {
        var cams = Camera.main;

        var vector3Up = Vector3.up;
        var hPh = Player.Instance.HangingPowerHang;
        var inCnt = hPh.transform.position;
        var voloidTest = new Voloid(inCnt, Vector3.zero);
        var numOfActors = hPh.Actors.Count;
        var actS = hPh.Position;
        var hook = _grapplingHook.ropeStart;
        var dist = autoAimRadius;

        _autoAim = false;

        var did = false;

        for (int i = 0; i < numOfActors; i++)
        {
            var actor = hPh.Actors[i] as Actor;
            var mag = actS[i] - hook.position;

            if (actor.name == "CharacterReceiverWorldCollider")
            {

                var healthinf = actor.GetHealthIntersection(voloidTest);

                if (healthinf != null && healthinf.health.isActiveAndEnabled)
                {
                    var character = healthinf.health;
                    _autoAim = true;

                    _endHandle = actS[i];

                    var magnorm = PGameStatics.SafeNormalized(mag);
                    magnorm = Vector3.ProjectOnPlane(magnorm, vector3Up);

                    cams.transform.forward = Vector3.RotateTowards(cams.transform.forward, magnorm, 0.025f, 0.025f);

                    _end = character.transform.position;

                    did = true;
                }
                else
                {
                    continue;
                }
            }
            var ang = Vector3.Angle(cams.transform.forward, mag.normalized);

            if (mag.magnitude <= autoAimMinDistance && ang <= 25f && !did)
            {
                var characterString = actor as CharacterString;

                var endhandle = actS[i];

                var dstNoCam = Vector3.Distance(hook.position, cams.transform.position);

                var realDist = characterString ? dstNoCam + (mag.magnitude * 2f) : mag.magnitude * 2f;

                if (characterString && characterString.character != null)
                {
                    var chS = characterString.character.state;

                    if (chS == Character.CharacterState.Dormant || GrapplingHookModders.ReturnTrue(true))
                        realDist *= 4f;
                }

                if (realDist <= dist)
                {
                    _endHandle = endhandle;

                    _end = _endHandle + (mag * 5);

                    var magnorm = PGameStatics.SafeNormalized(mag);
                    magnorm = Vector3.ProjectOnPlane(magnorm, vector3Up);

                    cams.transform.forward = Vector3.RotateTowards(cams.transform.forward, magnorm, 0.00015f * ang, 0.00015f * ang);

                    _autoAim = true;
                    did = true;

                    continue;
                }
            }


        }

        if (!_autoAim)
        {
            SetupAimLookAt();
            _end = cams.transform.position + (cams.transform.forward * 100);
            _endHandle = Vector3.Lerp(transform.position, _end, handlePercentage);
        }
    }

    public void CheckForAimFail(bool inOnlyCheckControls)
    {
        if (_controls.Melee || _controls.Climbing || (!inOnlyCheckControls && (_controls.AirControl || _player.IsClimbingEdge)))
        {
            Aim = false;
            _shouldAim = false;
            _aiming = false;
        }
    }

    public void PostLateUpdate()
    {
        EnsureFollowing();
        if (Aim == false || GlobalInputManager.CursorLocked == false || GlobalInputManager.MouseInputReset == false || _autoAim == false)
        {
            _autoAim = false;
            if (!Aim)
                DoUnAim();

            if (Aim == false || !GlobalInputManager.CursorLocked)
            {
                _aimLookAt.target = null;
            }
        }

        if (Aim)
        {
            DoAim();
            GlobalInputManager.CursorLocked = false;
            GlobalInputManager.MouseInputReset = false;

            CalculateCrosshair();

            AutoAim();

            CheckForAimFail(false);

        }


        float playerAimSpreadTime = 1.2f;

        if (!Aim && _shotStage == ShotStage.None)
        {
            _shouldAim = false;
        }

        if (_shouldAim)
        {
            DoUnAim();

            _timer += Time.deltaTime;

            if (_timer > playerAimSpreadTime || _shotStage != ShotStage.None)
            {
                _shouldAim = false;

                if (_shotStage == ShotStage.None)
                {
                    _cameraEffectsMgr.radialBlur.Strength.Override(0f);
                }
            }

            if (_shouldAim || _shotStage != ShotStage.None)
                _cameraEffectsMgr.radialBlur.Strength.Override(radialBlurStrength);

            if (_shotStage != ShotStage.None)
            {
                StopAllCoroutines();
                DoUnAim();
            }
            return;
        }

        if (_shotStage == ShotStage.CheckShot)
        {
            ToggleOnGrapplingHookCrosshair();
#if UNITY_EDITOR
            var item = Player.Instance.itemModel;

            if (item != null)
            {
                var ren = item.RopeRenderer;

                _rope = ren.GetComponent<GrapplingHookRope>();
                _rope.enabled = true;
            }
#endif

            CheckShot();

            return;
        }

        if (_shotStage == ShotStage.CheckShotAllowed)
        {
            var camHit = Vector3.zero;
            var showShot = false;

            if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, 30, hitLayers))
            {
                var gD = _grapplingHook.ropeStart;
                var gDPos = gD.position;
                var inFire = gD.forward;

                var ray = new Ray(gDPos, inFire);

                showShot = Physics.Raycast(ray, out var hit, 100, hitLayers);

                camHit = hit.point;
            }

            var test = CheckForObstructions(_obstructionEndT, true, _justShot);

            if (test && showShot) //if the player has enough space to latch on.
            {
                _shotStage = ShotStage.AnimateShot;

                var cams = Camera.main.transform;
                var rotTo = Quaternion.LookRotation(camHit - cams.position);
                cams.rotation = rotTo;
            }
            else
            {
                _shotStage = ShotStage.ReelBack;
            }

            return;
        }

        if (_shotStage == ShotStage.AnimateShot)
        {
            _grounder = false;
            _player.InstantRotate(Quaternion.Euler(0f, Camera.main.transform.rotation.eulerAngles.y, 0f));
            var item = _player.itemModel;
            if (item.GetComponentInChildren<GrapplingHookRope>().render.enabled == false)
            {
                item.GetComponentInChildren<GrapplingHookRope>().render.enabled = true; //if we didnt enable it before, do it here. 
            }

            _shotStage = ShotStage.PullPlayer;
            _cameraEffectsMgr.radialBlur.Strength.Override(0f);

            // Grow the rope until it hits the startHandle position.
            AnimateShot();

            AdjustRadialBlur();

            return;
        }

        if (_shotStage == ShotStage.PullPlayer)
        {
            StartPull();
            // Move the character until it reaches the hitGrapplingHookSpot
            PullPlayer();
            OffsetPlayer();
            DrawRopeLineRenderer();

            AdjustRadialBlur();
            CheckForObstructions(_obstructionEndT, false, _justShot);

            return;
        }

        if (_shotStage == ShotStage.ReelBack)
        {
            AdjustRadialBlur();
            DrawRopeLineRenderer();
            ReelBack();
            MasterAudio.StopBus("GH_Loop_Bus");
            return;
        }

        DebugPickupTesting();
    }
#region Debugging


    public void DebugPickupTesting()
    {
        if (UnityEngine.Input.GetKeyDown(KeyCode.N) && !DebugPickupStartTesting())
            return;
        if (UnityEngine.Input.GetKeyDown(KeyCode.O))
        {
            var sObj = new PoolNames.MasterAudioSound("InteractibleItems", "Bow miss");
            var item = Player.Instance.itemModel;
            if (item != null)
            {
                var ren = item.GetComponentInChildren<GrapplingHookRope>().render;
                if (ren)
                {
                    ren.enabled = false;
                }
            }

            _grapplingHook._reelIn = false;
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransform(sObj, null);
            if (item != null)
                item.GetComponentInChildren<GrapplingHookRope>().render.enabled = false;

            var modder = transform.root.GetComponent<GrapplingHookModders>();
            modder._grabParentRemote.SetEquip(item, false);
            Destroy(modder);
        }
        if (UnityEngine.Input.GetKeyDown(KeyCode.K))
        {
            var obj = PoolNames.PoolManagerObj.FloatingText.Spawn(transform.position + Vector3.up);

            var cns = obj.GetComponent<AttributeManager.FloatingTextPopup>();
            var baseBonus = _grapplingHook.KillGrapplingHookThrowBonus;

            cns.ShowText("Coin Bonus: " + baseBonus);
        }
    }

    public bool DebugPickupStartTesting()
    {
        var inPos = _grapplingHook.ropeStart.position;

        var colliders = Physics.OverlapSphere(inPos, _grapplingHook._charge.maxIdleSpread / 4, obstructionHitLayers);

        if (colliders == null || colliders.Length == 0)
        {
            return true;
        }

        var ropeProbe = new Voloid(inPos);
        ShadowMonobehavior closer = null;

        for (int i = 0; i < colliders.Length; i++)
        {
            var col = colliders[i];
            var trCol = col.transform;
            var gObj = trCol.gameObject;
            var found = gObj.GetComponent<ShadowMonobehavior>();
            var rBod = col.attachedRigidbody;
            var pRBod = rBod ? rBod.transform.position : gObj.transform.position;
            var targetProbe = new Voloid(Vector3.Lerp(pRBod, ropeProbe.position, 0.8f), (pRBod - ropeProbe.position).normalized);

            var hasCloser = closer != null;
            var reachable = PGameStatics.ProximityAndRaycast(transform, Camera.main.transform, ropeProbe, targetProbe, _grapplingHook.ropeStart.forward);

            if (found && GrapplingHookMod.Valid(found, hasCloser, closer, reachable, out int m))
            {
                closer = found;
            }
        }

        return true;
    }
    #endregion
}
