/*
 * Places this transform as the target of a LookAtIK solver and sets the solver's weights each
 * frame so the player's head turns. The head tilts on hills found by a periodic downward raycast,
 * leads into sharp turns, glances at nearby items in the current area or tracks a boss focus, and
 * otherwise looks straight ahead. The branches in Update are tried in that order, so a turn beats
 * an active item look, which beats searching for items, which beats the boss. The chosen position
 * plus the hill offset is eased from the IK transform's local position, and the IK weight eases
 * toward _ikWeightTarget or fades to zero. Trigger contact with the main camera sets and resets
 * camera focus, and contact with a BossFocus tag sets the boss target.
 */
using UnityEngine;
using RootMotion.FinalIK;

public class PlayerAutoLookAt : MonoBehaviour
{
    public GenericExternalExitTrigger exitTrigger;
    
    public Player player;

    public LookAtIK lookAtIK;

    public Transform lookAtPoint;

    public Transform headBone;

    [Range(0, 1)]
    
    public float lookAtCameraWeight;

    [Tooltip("How far out the look at point is.")]
    public float distanceFromHead;

    [Tooltip("The overall lerp speed of IK Weight, this effects everything.")]
    public float lerpSpeed;

    [Tooltip("If nothing is being focused on (turns, hills, objects) how fast the ik look at weight fades out")]
    public float noIkLerpSpeed;

    [Tooltip("The default body weight, so if we change it, it can go back to default")]
    public float bodyWeight;

    [Header("Turning Head Turn")]
    [Tooltip("At what angle of a turn does the full IK weight turn on.")]
    public float fullWeightTurnAngle;

    [Tooltip("The angle the player turns her head to the full extent")]
    public float turnAngle;

    [Tooltip("The full position weight the shoulder effectors are set to.")]
    public float fullShoulderIKWeight;

    [Tooltip("How far the look at point will move on the x axis to either side.")]
    public float horizontalOffsetOnTurn;

    [Header("Hill Vertical Head Tilt")]
    [Tooltip("Where to cast a ray down from to determine hills")]
    public Transform verticalLookRaycastStart;

    [Tooltip("The length of the ray determine hills")]
    public float verticalLookRaycastLength;

    [Tooltip("How often to raycast for hills")]
    public int raycastFrameWait;

    [Tooltip("The layers to hit with the hill raycast")]
    public LayerMask verticalLookHitLayers;

    [Tooltip("How fast the player should tilt her head.")]
    public float verticalLerpSpeed;

    [Tooltip("The minimum amount of speed the player needs in order to tilt her head for hills")]
    public float minSpeedForVerticalLook;

    [Tooltip("The minimum value to continue lerping the players head when done tilting for a hill")]
    public float minVerticalOffsetLerp;

    [Tooltip("The minimum steepness required for the player to register it as a hill")]
    public float minVerticalRequiredHeightDifference;

    [Header("Object/Enemy LookAt")]
    [Tooltip("How much time the player will spend looking at one thing")]
    public float lookAtTime;

    [Tooltip("How fast the player turns her head to look at things")]
    public float lookAtLerpSpeed;

    [Tooltip("When turning at what angle of a turn does the player ignore gameobjects")]
    public float maxAngleToLookAtGameObject;

    [Tooltip("The minimum amount of time the player will look at an object")]
    public float minLookAtTime;

    [Tooltip("How far under the terrain surface an item or enemy can be and still be a target to look at.")]
    public float belowGroundAllowance;

    [Tooltip("The speed at which the player should be moving to look at the boss")]
    public float minSpeedForBossLook;

    [Tooltip("This clamps the auto look at point vertically in local space. It is the difference of the AutoLookAtPoint and the HeadBone")]
    public float maxBossLookAtHeightDifference;

    [Tooltip("The angle at which the player still looks at the boss.")]
    public float maxBossVerticalAngle;

    [Tooltip("The angle at which the player still looks at the boss.")]
    public float maxBossHorizontalAngle;

    /// <summary>
    /// Seconds spent on the current item look. It is cleared when a new item is picked or a boss
    /// look runs.
    /// </summary>
    public float _lookAtTimer;

    /// <summary>
    /// Player forward from the previous frame, used to measure the turn angle.
    /// </summary>
    public Vector3 _prevForward;

    /// <summary>
    /// Hill tilt in degrees added to the target's local Y. It is negative on slopes and relaxes
    /// toward zero when the player is slow.
    /// </summary>
    public float _verticalOffset;

    /// <summary>
    /// Smoothed position drifting toward the player's local position. It sets the horizontal
    /// placement during turns and after item looks.
    /// </summary>
    public Vector3 _lookAtLerpPosition;

    public GameObject _lookAt;

    public Transform _bossLookAt;

    /// <summary>
    /// Frames since the last hill raycast. The check runs when it reaches raycastFrameWait, so a
    /// wait of 3 checks every fourth frame.
    /// </summary>
    public int _raycastFrameCount;

    /// <summary>
    /// Consecutive boss raycasts that hit something other than the boss. After 20, the look target
    /// is reset to a fixed forward point.
    /// </summary>
    public int _raycastHitCount;

    public float _previousHillOffset;

    /// <summary>
    /// Weight the IK eases toward when the look direction is off forward. Hills and turns set it to
    /// 1.
    /// </summary>
    public float _ikWeightTarget;

    public Transform BossLookAt
    {
        set
        {
            _bossLookAt = value;
        }
    }
    
    /// <summary>
    /// The exit side comes from a separate trigger component, so its event is subscribed only while
    /// this component is enabled.
    /// </summary>
    public void OnEnable()
    {
        exitTrigger.onTriggerExit += TriggerExitAction;
    }

    public void OnDisable()
    {
        exitTrigger.onTriggerExit -= TriggerExitAction;
    }

    /// <summary>
    /// A MainCamera collider focuses the player's camera on this transform, and a BossFocus
    /// collider becomes the boss look target.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("MainCamera"))
        {
            player.focusController.DOSetCameraFocus(transform, null, 2.0f);
        }

        if (other.gameObject.CompareTag("BossFocus"))
        {
            BossLookAt = other.transform;
        }
    }

    public void TriggerExitAction(Collider other)
    {
        if(other.CompareTag("MainCamera"))
        {
            player.focusController.ResetFocus();
        }
    }

    public void Update()
    {
        // Looks up the player lazily and skips the frame until one exists.
        if (player == null)
        {
            player = Player.Instance;
            
            if (player == null)
            {
                return;
            }
        }

        if (_raycastFrameCount < raycastFrameWait)
        {
            _raycastFrameCount++;
        }
        else
        {
            // Hills are handled only when the player moves faster than minSpeedForVerticalLook.
            if (player.controller.speed > minSpeedForVerticalLook)
            {
                RaycastHit hit;
                
                if (Physics.Raycast(verticalLookRaycastStart.position, Vector3.down, out hit, verticalLookRaycastLength, verticalLookHitLayers))
                {
                    //Calculates the height difference in tilt of the Player
                    player.controller.transform.localRotation.ToAngleAxis(out float heightAngle, out Vector3 heightAxis);
                    // The height difference is the distance to the ground hit scaled by the cosine
                    // of the controller's local rotation angle.
                    float cosAngle = Mathf.Cos(heightAngle * Mathf.Deg2Rad);
                    float heightDifference = Vector3.Distance(hit.point, player.controller.transform.position) * cosAngle;

                    //Checks to see the if the difference in height is big enough and if the normal of the gorund is a hill
                    if (heightDifference > minVerticalRequiredHeightDifference || Vector3.Angle(hit.normal, Vector3.up) > 30f)
                    {
                        // Counts as a hill when the difference beats
                        // minVerticalRequiredHeightDifference or the ground is steeper than 30
                        // degrees. The offset moves toward minus the slope angle at
                        // verticalLerpSpeed / angle per second, so steeper slopes tilt more
                        // slowly. On flat ground the rate is infinite and Lerp clamps it, snapping
                        // the offset to 0.
                        float verticalAngle = Vector3.Angle(Vector3.up, hit.normal);
                        float lerpTime = (verticalLerpSpeed / verticalAngle) * Time.deltaTime;
                        _verticalOffset = Mathf.Lerp(_verticalOffset, -verticalAngle, lerpTime);
                        _ikWeightTarget = 1.0f;
                    }
                }

                // Recentres the target straight ahead of the head at distanceFromHead.
                gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, distanceFromHead);
            }
            else
            {
                // When slow, the tilt relaxes toward zero until it is within
                // minVerticalOffsetLerp.
                if (Mathf.Abs(_verticalOffset) > minVerticalOffsetLerp)
                {
                    float lerpTime = verticalLerpSpeed * Time.deltaTime;
                    _verticalOffset = Mathf.Lerp(_verticalOffset, 0.0f, lerpTime);
                    
                    if (gameObject.transform.localPosition.x != 0.0f || gameObject.transform.localPosition.y != 0.0f)
                    {
                        gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, distanceFromHead);
                    }
                }
            }

            _raycastFrameCount = 0;
        }

        // Find the angle that the player is turning at
        float angle = Vector3.Angle(_prevForward, player.controller.ForwardVector);

        bool doesAreaHaveItems = player.controller.currentArea != null && player.controller.currentArea.DoesAreaHaveItems;
        bool doesAreaHaveMonsters = player.controller.currentArea != null && player.controller.currentArea.DoesAreaHaveMonsters;
        bool isPlayerTurning = false;
        
        // A turn sharper than fullWeightTurnAngle this frame forces full IK weight and leads the
        // look sideways by horizontalOffsetOnTurn.
        if (angle > fullWeightTurnAngle)
        {
            _ikWeightTarget = 1.0f;
            
            isPlayerTurning = true;

            // Figure out which angle is greater, so it can be set to a default of turnAngle, so that the player looks at least that much in either direction
            float deltaAngle;
            if (angle > turnAngle)
            {
                deltaAngle = angle;
            }
            else
            {
                deltaAngle = turnAngle;
            }
            
            // The lerp fraction uses the larger of the turn angle and turnAngle: with turnAngle
            // 45, a 30 degree turn gives 0.5 / 45 per second.
            float horizontalOffset = (0.5f / (deltaAngle)) * Time.deltaTime;
            _lookAtLerpPosition = Vector3.Lerp(_lookAtLerpPosition, player.transform.localPosition, horizontalOffset);
            
            Vector3 localLookAtPosition = _lookAtLerpPosition;
            localLookAtPosition.x += horizontalOffsetOnTurn;
            gameObject.transform.localPosition = localLookAtPosition;
        }
        else if (_lookAt != null)
        {
            // Find out if the player is exiting the current area
            Vector3 exitPosition;
            if (player.controller.currentArea != null)
            {
                exitPosition = player.controller.currentArea.exitTrigger.transform.localPosition;
            }
            else
            {
                exitPosition = Vector3.zero;
            }

            // Player is walking to an object or enemy
            // Once the player isn't looking at the item, they should still look along their path.
            _lookAtTimer += Time.deltaTime;
            // The target first sits on the item itself. After half of lookAtTime it slides back
            // toward the path, and at lookAtTime the item is dropped.
            gameObject.transform.position = _lookAt.transform.position;
            
            // Set the time that the player looks at an object or enemy
            if (_lookAtTimer >= lookAtTime / 2)
            {
                float turnLerp = (lookAtLerpSpeed / angle) * Time.deltaTime;
                _lookAtLerpPosition = Vector3.Lerp(_lookAtLerpPosition, player.transform.localPosition, turnLerp);
                gameObject.transform.localPosition = new Vector3(_lookAtLerpPosition.x, _lookAtLerpPosition.y, distanceFromHead);
            }
            
            if (_lookAtTimer >= lookAtTime)
            {
                _lookAt = null;
            }
        }
        else if (doesAreaHaveMonsters == true || doesAreaHaveItems == true)
        {
            // Searches 30 m around the player on the layer mask 1 << 10 for items with a look
            // point on the side the player is moving toward: right when movement x is positive,
            // left when negative. The distance is compared with maxAngleToLookAtGameObject, and
            // the last qualifying item found wins.
            Collider[] itemsAndMonsters = Physics.OverlapSphere(player.transform.position, 30.0f, 1 << 10);

            foreach (Collider col in itemsAndMonsters)
            {
                if (col.gameObject.GetComponentInParent<ItemOld>() != null && col.gameObject.GetComponentInParent<ItemOld>().lookAt != null)
                {
                    if (player.controller.DirectionMovementVector.x > 0 && col.gameObject.GetComponentInParent<ItemOld>().IsRightOfPlayer == true)
                    {
                        float distance = Vector3.Distance(player.transform.localPosition, col.transform.localPosition);

                        if (distance < maxAngleToLookAtGameObject)
                        {
                            _lookAt = col.gameObject.GetComponentInParent<ItemOld>().lookAt;        
                        }
                    }

                    if (player.controller.DirectionMovementVector.x < 0 && col.gameObject.GetComponentInParent<ItemOld>().IsLeftOfPlayer == true)
                    {
                        float distance = Vector3.Distance(player.transform.localPosition, col.transform.localPosition);

                        if (distance < maxAngleToLookAtGameObject)
                        {
                            _lookAt = col.gameObject.GetComponentInParent<ItemOld>().lookAt;
                        }
                    }
                }
            }

            // Picking an item restarts its look timer.
            if (_lookAt != null)
            {
                _lookAtTimer = 0.0f;
            }
        }
        else if (_bossLookAt != null && (player.controller.speed > minSpeedForBossLook || (player.controller.speed > 0 && isPlayerTurning == true)))
        {
            // The boss look runs when moving faster than minSpeedForBossLook, or moving at all
            // while turning.
            _lookAtTimer = 0.0f;
            
            // Direction to the boss in the grandparent's local space. Its height is clamped to
            // plus or minus maxBossLookAtHeightDifference.
            Vector3 toBoss = transform.parent.parent.InverseTransformVector((_bossLookAt.position - transform.parent.parent.position));

            if (Mathf.Abs(toBoss.y) > maxBossLookAtHeightDifference)
            {
                if (toBoss.y < 0)
                {
                    toBoss.y = -Mathf.Clamp(toBoss.y * -1, 0, maxBossLookAtHeightDifference);
                }
                else
                {
                    toBoss.y = Mathf.Clamp(toBoss.y, 0, maxBossLookAtHeightDifference);
                }
            }

            // The sideways part is pulled 75% toward zero, so a boss 8 m to the side counts as 2 m
            // and the look stays mostly forward.
            Vector3 headToBossClamped = new Vector3(Mathf.Lerp(toBoss.x, 0.0f, 0.75f), toBoss.y, 0.0f);

            Ray ray = new Ray(lookAtIK.transform.position, lookAtIK.transform.rotation * headToBossClamped);
            LayerMask bossFocusLayer = TalneRexLibrary.VectorUtils.GetLayerMaskFromLayerString("BossFocus");
            LayerMask notPlayer = ~LayerMask.GetMask("Player");
            // BossFocus combined with every layer except Player.
            LayerMask both = bossFocusLayer | notPlayer;
            
            if (Physics.Raycast(ray, out RaycastHit hit, 50.0f, both))
            {
                // A hit on the Boss tag aims both the target and the IK transform 10 m ahead at
                // the clamped offset. Other hits are tolerated 20 times before resetting to a
                // fixed forward point.
                if (hit.transform.CompareTag("Boss"))
                {
                    gameObject.transform.localPosition = new Vector3(headToBossClamped.x, headToBossClamped.y, 10.0f);
                    lookAtIK.transform.localPosition = new Vector3(headToBossClamped.x, headToBossClamped.y, 10.0f);
                    _raycastHitCount = 0;
                }
                else
                {
                    if (_raycastHitCount < 20)
                    {
                        _raycastHitCount += 1;
                    }
                    else
                    {
                        // reset
                        lookAtIK.transform.localPosition = new Vector3(0f, 1.3f, 6.0f);
                        gameObject.transform.localPosition = new Vector3(0, 1.3f, distanceFromHead);
                    }
                }
            }
        }
        else
        {
            // With nothing to look at, the target is centred horizontally and set distanceFromHead
            // ahead.
            _lookAtLerpPosition.x = 0.0f;
            gameObject.transform.localPosition = new Vector3(_lookAtLerpPosition.x, _lookAtLerpPosition.y, distanceFromHead);
        }

        _prevForward = player.controller.ForwardVector;

        // Hill tilt is added on top of whichever branch placed the target, and the result is eased
        // from the IK transform's local position at lerpSpeed.
        Vector3 resultantPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + _verticalOffset, gameObject.transform.localPosition.z);
        gameObject.transform.localPosition = Vector3.Lerp(lookAtIK.transform.localPosition, resultantPosition, Time.deltaTime * lerpSpeed);
        float offsetForwardAngle = Quaternion.FromToRotation(player.controller.ForwardVector, lookAtIK.transform.forward).eulerAngles.y;
        float offsetZero = Quaternion.FromToRotation(Vector3.zero, lookAtIK.transform.forward).eulerAngles.y;
        
        float playerForwardAngle = lookAtIK.transform.rotation.eulerAngles.y;

        float targetIKLerp;
        // The current weight is the solver's weight scaled by lookAtCameraWeight.
        var lookAtWeight = lookAtCameraWeight * lookAtIK.solver.GetIKPositionWeight();
        // IK yaw further than 5 degrees from either reference angle counts as looking away from
        // forward and eases the weight toward _ikWeightTarget. Otherwise the weight fades toward 0
        // at noIkLerpSpeed and the boss miss count resets.
        if (playerForwardAngle > offsetForwardAngle + 5.0f || playerForwardAngle < offsetForwardAngle - 5.0f || playerForwardAngle > offsetZero + 5.0f || playerForwardAngle < offsetZero - 5.0f)
        {
            targetIKLerp = Mathf.Lerp(lookAtWeight, _ikWeightTarget, Time.deltaTime * lerpSpeed);
        }
        else
        {
            _raycastHitCount = 0;
            targetIKLerp = Mathf.Lerp(lookAtWeight, 0.0f, Time.deltaTime * noIkLerpSpeed);
        }
        
        lookAtIK.solver.IKPositionWeight = targetIKLerp;
        lookAtIK.solver.target = gameObject.transform;
        // Shoulder effectors and body weight scale with the same weight, so they fade in and out
        // together with the head.
        FullBodyBipedIK fullBodyIK = lookAtIK.GetComponent<FullBodyBipedIK>();
        if (fullBodyIK != null)
        {
            fullBodyIK.solver.rightShoulderEffector.positionWeight = fullShoulderIKWeight * targetIKLerp;
            fullBodyIK.solver.leftShoulderEffector.positionWeight = fullShoulderIKWeight * targetIKLerp;
        }
        lookAtIK.solver.bodyWeight = bodyWeight * targetIKLerp;
    }
}
