/*
 * A raven that flies in to deliver an item. It registers with the game controller's raven drop
 * list in Start; AbleSpawn accumulates time while it is idle, and SpawnNearPlayer places it above
 * the player in SpawnToCircle. Update then steps a state machine: fly to a point ahead and to the
 * side of the player, circle with them until the accumulated arc reaches totalCircleAngleToDrop,
 * dive to a drop point where dropSpawner spawns the item, then fly off and leave the list. Stuck
 * detection or an over-long target distance jump straight to FlyAway, and timers pace the idle,
 * alert and leave sounds.
 */
using UnityEngine;
using System;
using MalbersAnimations;
using TalneRex.Data;
using DarkTonic.MasterAudio;

public class RavenPet : MonoBehaviour
{
    /// <summary>
    /// None is the idle state and the only one in which AbleSpawn counts time.
    /// </summary>
    public enum State { None, SpawnToCircle, Circle, DiveToDrop, FlyAway}

    [InspectorButton("Test Spawn", nameof(SpawnNearPlayer))]
    [Tooltip("How many second to spawn the raven after drop a item")]
    public float spawnTime;
    [Tooltip("What's the radius when the raven circle around the player")]
    public float circleRadius;
    [Tooltip("What's the height when the raven circle around the player")]
    public float circleHeight;
    [Tooltip("What's the next target distance to guide the raven circle around the player")]
    public float circleNextDistance;
    [Tooltip("What's the stop distance for the raven to start circle, drop location and disappear")]
    public float stopDistance;
    [Tooltip("Total how many degree we want to circle around player then fly down to drop item")]
    public float totalCircleAngleToDrop;
    [Tooltip("How many distance away from target that raven will start use shift to fly faster")]
    public float shiftThreshold;
    [Tooltip("What's the drop location on the left side of player")]
    public float dropRadius;
    [Tooltip("How height is the drop location relative to player")]
    public float dropHeight;
    public SRSpawner dropSpawner;
    [Tooltip("How far we want to fly away before despawn")]
    public float flyAwayDistance;
    [Tooltip("Despawn right away if we stuck more than this amount of seconds")]
    public float stuckTime;
    [Tooltip("Within this meters will consider stuck")]
    public float stuckDeadZone;
    public PoolNames.MasterAudioSound alertSound;
    public float alertSoundWaitTime;
    public PoolNames.MasterAudioSound dropSound;
    public PoolNames.MasterAudioSound idleSound;
    public Vector2 idleSoundRandomTimer;
    public PoolNames.MasterAudioSound leaveSound;
    public float leaveSoundWaitTime;

    /// <summary>
    /// The parent captured at Awake; OnDisable reattaches the raven to it.
    /// </summary>
    public Transform _cacheForm;
    public Animal _animal;
    public Player _owner;
    public State _state = State.None;
    public int _collisionMask;
    public Vector3 _lastStuckPosition;
    public Vector3 _initForward;
    public Vector3 _initLeft;
    public Vector3 _followTarget;
    public Vector3 _followOffset;
    /// <summary>
    /// Degrees of arc flown in Circle; reset by SpawnNearPlayer.
    /// </summary>
    public float _totalRotateAngle;
    public float _stuckTimer;
    public bool _previousClimb;
    public float _currentIdleTimeLimit;
    public float _currentIdleTime;
    public float _currentAlertSoundWaitTime;
    public bool _alertSoundPlayed;
    public float _currentLeaveSoundWaitTime;
    public bool _leaveSoundPlayed;
    /// <summary>
    /// Accumulated by AbleSpawn while idle and reset to 0 at the drop.
    /// </summary>
    public float _spawnTimer;

    public float SpawnTimer
    {
        get
        {
            return this._spawnTimer;
        }

        set
        {
            this._spawnTimer = value;
        }
    }

    public void Awake()
    {
        this._cacheForm = this.transform.parent;
        this._animal = this.GetComponent<Animal>();
        int num = 0;
        for (int i = 0; i < 31; i++)
        {
            this._collisionMask = num + 1 << i;
        }
    }

    public void Start()
    {
        // Registers with the drop list; FlyAway removes the raven once it is far enough away.
        TalneRex.GameController.Instance.ravenDrops.AddRaven(this);
    }

    public void OnDisable()
    {
        // A disabled raven returns to None under its original parent, so after re-enabling it
        // waits for a new spawn.
        this._state = State.None;
        this.transform.parent = this._cacheForm;
    }

    public void TryPlayIdleSound()
    {
        // When the elapsed time reaches the random limit, a new limit is drawn from
        // idleSoundRandomTimer and the sound plays. For example, limits between 3 and 6 give one
        // play every 3 to 6 seconds; the frame that plays adds no time.
        if (this._currentIdleTime >= this._currentIdleTimeLimit)
        {
            this._currentIdleTimeLimit = UnityEngine.Random.Range(this.idleSoundRandomTimer.x, this.idleSoundRandomTimer.y);
            this._currentIdleTime = 0;
            // Play Audio
            this.idleSound.Play(this.transform);
            return;
        }
        this._currentIdleTime += Time.deltaTime;
    }

    public void TryPlayAlertSound()
    {
        if (this._currentAlertSoundWaitTime >= this.alertSoundWaitTime)
        {
            // Once the wait passes, the flag limits the alert to one play per spawn;
            // SpawnNearPlayer clears it.
            if (this._alertSoundPlayed == false)
            {
                this._alertSoundPlayed = true;
                // Play Audio
                this.alertSound.Play(this.transform);
            }
        }
        else
        {
            this._currentAlertSoundWaitTime += Time.deltaTime;
        }
    }

    public void TryPlayLeaveSound()
    {
        if (this._currentLeaveSoundWaitTime >= this.leaveSoundWaitTime)
        {
            if (this._leaveSoundPlayed == false)
            {
                // Plays once per spawn, and stops the idle sound first so the two don't overlap.
                this._leaveSoundPlayed = true;
                // Stop Audio
                this.idleSound.Stop();
                // Play Audio
                this.leaveSound.Play(this.transform);
            }
        }
        else
        {
            this._currentLeaveSoundWaitTime += Time.deltaTime;
        }
    }

    public void Update()
    {
        // position is the player's position at the raven's own height, so distances to it below
        // are horizontal only and heights added to it are relative to the raven.
        Player player = Player.Instance;
        Animator uberlightAnimator = player.Animator;
        Vector3 position = player.transform.position;
        position.y = this.transform.position.y;
        switch (this._state)
        {
            case State.None:
                break;
            case State.SpawnToCircle:
            {
                // The target is circleNextDistance ahead of the player and circleRadius along the
                // stored side axis. Its height is circleHeight above the raven's current height,
                // because position.y came from the raven.
                this._followTarget = (position + this._initForward * this.circleNextDistance) + this._initLeft * this.circleRadius;
                this._followTarget.y = position.y + this.circleHeight;
                this.TryPlayIdleSound();
                this._animal.Move(this._followTarget);
                this.TryPlayAlertSound();
                bool flag = this.CheckStuck((this.transform.position - this._followTarget).sqrMagnitude, this.transform.position);
                bool flag2 = this.NeedToForceFlyAway((position - this._followTarget).sqrMagnitude);
                // Being stuck, or the target drifting beyond flyAwayDistance from the player,
                // abandons the delivery; this is checked before arrival, so it takes priority.
                if (flag || flag2)
                {
                    this.StartFlyAway(this.flyAwayDistance);
                    return;
                }
                // Arrival within stopDistance starts circling and re-reads the player's facing;
                // here _initLeft takes the player's right, whereas SpawnNearPlayer negates it.
                if ((this.transform.position - this._followTarget).sqrMagnitude <= this.stopDistance * this.stopDistance)
                {
                    this._state = State.Circle;
                    this._initForward = player.transform.forward;
                    this._initForward.y = 0;
                    this._initLeft = player.transform.right;
                    this._initLeft.y = 0;
                    this._followOffset = this._animal.transform.position - position;
                    return;
                }
                // Far from the target the animal sprints; the first frame back within range turns
                // the sprint off, and each branch returns.
                if ((this._animal.transform.position - this._followTarget).sqrMagnitude >= this.shiftThreshold * this.shiftThreshold)
                {
                    this._animal.Shift = true;
                    return;
                }
                if (this._animal.Shift == true)
                {
                    this._animal.Shift = false;
                    return;
                }
                break;
            }
            case State.Circle:
            {
                // Converts the distance flown this frame into degrees of arc on a circle of
                // circleRadius. For example, speed 5 and deltaTime 0.02 give 0.1 m; over a 25.1 m
                // circumference at radius 4, that is about 1.43 degrees.
                float inAngleSin = (this._animal.Speed.x * Time.deltaTime * 360.0f) / (2 * Mathf.PI * this.circleRadius);
                Vector3 previousPositionFromOffset = (Quaternion.Euler(0, inAngleSin, 0) * this._initForward).normalized;
                Vector3 currentDirFromOffset = (uberlightAnimator.deltaRotation * this._initForward).normalized;
                // Points from the facing rotated by the player's animation toward the next arc
                // step; lifted by dropHeight, this becomes the direction the animal is steered
                // along.
                Vector3 dirThatRavenNeedToMove = (previousPositionFromOffset - currentDirFromOffset).normalized;
                this._followOffset = this.dropHeight * Vector3.up + dirThatRavenNeedToMove * this.circleRadius;
                
                this._followTarget = (this.transform.position + this._followOffset.normalized);
                this._animal.Direction = this._followOffset;
                this._totalRotateAngle += inAngleSin;

                Vector3 currentDeltaPosition = player.Animator.deltaPosition;
                // The player's root-motion delta carries the raven, so the circle moves with the
                // player.
                this._animal.transform.position += currentDeltaPosition;

                string debugMessage = 
                    $@"
                     currentDeltaPosition : {currentDeltaPosition}; 
                     actual angle rotate : {(uberlightAnimator.deltaRotation * this._initForward)}
                     totalDeltaAngleRotate : {this._totalRotateAngle}
                    ";
                Debug.Log(debugMessage);
                // Dives once the accumulated arc reaches totalCircleAngleToDrop; for example, 360
                // takes about 252 frames at 1.43 degrees per frame.
                bool flag = this._totalRotateAngle >= this.totalCircleAngleToDrop;
                if (flag)
                {
                    this._state = State.DiveToDrop;
                }
                break;
            }
            case State.DiveToDrop:
            {
                // The drop point is dropRadius along both the stored forward and side axes, and
                // dropHeight above the raven's height.
                this._followTarget = (position +
                    this._initForward * this.dropRadius +
                    this._initLeft * this.dropRadius) +
                    Vector3.up * this.dropHeight;
                // Orientation is off only during the Move call, then turned back on.
                this._animal.Orient = false;
                if ((this._animal.transform.position - this._followTarget).sqrMagnitude >= this.shiftThreshold * this.shiftThreshold)
                {
                    this._animal.Shift = true;
                }
                this._animal.Move(this._followTarget);
                this._animal.Orient = true;
                // Within stopDistance the item spawns at the raven's pose, the spawn timer
                // restarts and the raven leaves.
                if ((this.transform.position - this._followTarget).sqrMagnitude < this.stopDistance * this.stopDistance)
                {
                    // Spawn will know transform position and local position
                    this.dropSpawner.Spawn(this.transform.position, this.transform.rotation);
                    this.SpawnTimer = 0;
                    this._state = State.FlyAway;
                    this.dropSound.Play(this.transform);
                }
                break;
            }
            case State.FlyAway:
            {
                // The target is flyAwayDistance along the stored forward and 50 units up.
                this._followTarget = position + this._initForward * this.flyAwayDistance + Vector3.up * 50;
                if ((this.transform.position - this._followTarget).sqrMagnitude >= this.shiftThreshold * this.shiftThreshold)
                {
                    this._animal.Shift = true;
                }
                this._animal.Move(this._followTarget);
                this.TryPlayLeaveSound();

                // Ends when the horizontal distance to the player reaches flyAwayDistance; the
                // raven then goes idle and leaves the drop list.
                if ((this.transform.position - position).sqrMagnitude >= this.flyAwayDistance * this.flyAwayDistance)
                {
                    this._state = State.None;
                    TalneRex.GameController.Instance.ravenDrops.RemoveRaven(this);
                }
                break;
            }
        }
    }

    public bool AbleSpawn(float inDeltaTime)
    {
        // Time counts only while idle. For example, with spawnTime 3 the result turns true on the
        // call that pushes the total to 3 seconds, and stays true until a spawn changes the state.
        if (this._state == State.None)
        {
            this.SpawnTimer += inDeltaTime;
            return (this.SpawnTimer >= this.spawnTime);
        }
        return false;
    }

    public bool SpawnNearPlayer()
    {
        Player player = Player.Instance;
        // Without a player the state is left unchanged and false is returned.
        if (player == null)
        {
            return false;
        }

        {
            this._state = State.SpawnToCircle;
            this.transform.position = player.transform.position + Vector3.up * 2.0f;

            this._initForward = player.transform.forward;
            this._initForward.y = 0;

            // _initLeft is the player's left, flattened, and the raven is turned to face the
            // player's forward.
            this._initLeft = -player.transform.right;
            this._initLeft.y = 0;

            this.transform.forward = this._initForward;
            this.transform.right = -this._initLeft;
            this.transform.up = Vector3.up;

            this._totalRotateAngle = 0;

            // Resets the per-spawn sound timers and flags so each delivery plays its own alert and
            // leave sounds.
            this._currentIdleTimeLimit = UnityEngine.Random.Range(this.idleSoundRandomTimer.x, this.idleSoundRandomTimer.y);
            this._currentIdleTime = 0;

            this._currentAlertSoundWaitTime = 0;
            this._alertSoundPlayed = false;

            this._currentLeaveSoundWaitTime = 0;
            this._leaveSoundPlayed = false;
        }
        return true;
    }

    public bool CheckStuck(float inDistanceToTarget, Vector3 inCurrentPosition)
    {
        bool climb = this._animal.Mover.isClimbing;

        // Starting a climb records the position and restarts the timer, and nothing accumulates
        // while climbing. Out of a climb, the timer grows while the value passed in, which Update
        // supplies as a squared distance, stays below stuckDeadZone, and resets otherwise.
        if (climb == true && this._previousClimb == false)
        {
            this._lastStuckPosition = inCurrentPosition;
            this._stuckTimer = 0.0f;
        }
        else if (climb == false)
        {
            bool inside = Mathf.Abs(inDistanceToTarget) < this.stuckDeadZone;
            if (inside == true)
            {
                this._stuckTimer += Time.deltaTime;
            }
            else
            {
                this._stuckTimer = 0.0f;
            }

            if (this._stuckTimer >= this.stuckTime)
            {
                return true;
            }
        }

        this._previousClimb = climb;
        return false;
    }

    public bool NeedToForceFlyAway(float inDistanceToTarget)
    {
        // Compares squared distances, so no square root is taken: a flyAwayDistance of 30 means
        // anything over 900.
        return (inDistanceToTarget > (this.flyAwayDistance * this.flyAwayDistance));
    }

    public void StartFlyAway(float inFlyAwayDistance)
    {
        this._state = State.FlyAway;
        // Pushes the target along the animal's direction; FlyAway recomputes the target on the
        // next Update.
        this._followTarget += this._animal.Direction * inFlyAwayDistance;
    }
}
