/*
 * Chooses a transform to move toward and a speed each time the player enters or leaves a
 * player-only trigger; the code here only sets _moveToTarget and _moveToSpeed and never moves
 * anything itself. On enter, the target is the override if set, else the player's character
 * controller when the grounded-surface option is on, else the player object. On exit, it falls
 * back to defaultPosition or this object, at moveToDefaultSpeed. Both actions are skipped while
 * any cutscene is active.
 */
using DG.Tweening;
using UnityEngine;


public class TriggerMoveTowardsPlayer : TriggerOnlyByPlayer
{
    public bool ForceKeepCurrentGroundedSurface
    {
        set
        {
            this._forceKeepCurrentGroundedSurface = value;
        }
    }

    /// <summary>
    /// Only inTransform itself is compared against each entry, not its parents; a destroyed or null
    /// inTransform never matches, and an empty array returns false.
    /// </summary>
    public bool IsIgnoreTransform(Transform[] ignore, Transform inTransform)
    {
        if (ignore.Length != 0)
        {
            Transform transform = inTransform;
            for (int i = 0; i < ignore.Length; i++)
            {
                if (transform && transform == ignore[i])
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool IsIgnoreTag(GameObject go, string[] ignore)
    {
        if (ignore.Length != 0)
        {
            for (int i = 0; i < ignore.Length; i++)
            {
                if (go.CompareTag(ignore[i]))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public override void Awake()
    {
        base.Awake();
        // The keep-surface flag starts out equal to the grounded-surface option and is cleared on
        // exit when that option is on, so unless the setter changes it, it stays true only until
        // the first exit.
        this._forceKeepCurrentGroundedSurface = this.currentGroundedSurfaceAsPlayer;
    }

    public override void EnterTriggerAction()
    {
        if (GameMain.Inst.ActiveCutsceneCount > 0)
        {
            return;
        }
        base.EnterTriggerAction();
        if (this._overrideMoveToTarget)
        {
            this._moveToTarget = this._overrideMoveToTarget;
        }
        else if (this.currentGroundedSurfaceAsPlayer)
        {
            if (base.Player)
            {
                this._moveToTarget = base.Player.characterController.transform;
            }
            else
            {
                this._moveToTarget = null;
            }
        }
        else
        {
            this._moveToTarget = base.PlayerGameObject.transform;
        }
        this._moveToSpeed = this.moveToSpeed;
    }

    public override void ExitTriggerAction()
    {
        // The base class clears _acted before calling this, so an exit skipped here during a
        // cutscene is not retried and the move target stays where it was.
        if (GameMain.Inst.ActiveCutsceneCount > 0)
        {
            return;
        }
        base.ExitTriggerAction();
        if (this.defaultPosition)
        {
            this._moveToTarget = this.defaultPosition;
        }
        else
        {
            this._moveToTarget = base.transform;
        }
        this._moveToSpeed = this.moveToDefaultSpeed;
        if (this.currentGroundedSurfaceAsPlayer)
        {
            this._forceKeepCurrentGroundedSurface = false;
        }
    }

    public Transform OverrideMoveToTarget
    {
        set
        {
            this._overrideMoveToTarget = value;
            // Invoke calls the method named DisableHelper on this component after delayRemove
            // seconds; setting the override to null schedules nothing.
            if (Application.isPlaying && value)
            {
                base.Invoke("DisableHelper", this.delayRemove);
            }
        }
    }

    public override void Update()
    {
        base.Update();
    }

    public Transform target;

    public Transform defaultPosition;

    public float moveToSpeed;

    public float moveToDefaultSpeed;

    [Tooltip("Instead of using the player as the object to move towards, using the object the player is grounded on.")]
    public bool currentGroundedSurfaceAsPlayer;

    public Transform[] ignoreTransforms;

    public string[] ignoreTags;

    public bool _forceKeepCurrentGroundedSurface;

    public Transform _moveToTarget;

    public float _moveToSpeed;

    public Transform _overrideMoveToTarget;
}
