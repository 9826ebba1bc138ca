/*
 * Narrows trigger events down to the player's own collider and turns them into one enter action
 * and one delayed exit action for subclasses. An entry adds this object's transform to _triggers,
 * cancels any pending exit and runs EnterTriggerAction. Leaving with no entries left, or failing
 * the per-frame extra check, starts a countdown of _delayRemove seconds, and Update runs
 * ExitTriggerAction when it reaches zero. The value -1 marks both that no countdown is running and
 * that no delay is set. The player's death or disabling the component ends everything at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public abstract class TriggerOnlyByPlayer : TriggerUsingLineOfSight
{
    public virtual void EnterTriggerAction()
    {
    }

    public virtual void ExitTriggerAction()
    {
    }

    public Player Player
    {
        get
        {
            return this._player;
        }
    }

    public virtual GameObject PlayerGameObject
    {
        get
        {
            return this._playerGameObject;
        }
        set
        {
            this._playerGameObject = value;
        }
    }

    public bool Acted
    {
        get
        {
            return this._acted;
        }
    }

    public bool DelayRemoving
    {
        get
        {
            return this._exitTriggerCountdown != -1f;
        }
    }

    public override void Awake()
    {
        base.Awake();
        // Player.Instance must exist before this Awake runs; the Player component is looked for on
        // that object first and then on its children.
        this._playerGameObject = Player.Instance.gameObject;
        if (this._playerGameObject)
        {
            this._player = this._playerGameObject.GetComponent<Player>();
            if (!this._player)
            {
                this._player = this._playerGameObject.GetComponentInChildren<Player>();
            }
        }
        this._playerCollider = this._player.GetComponent<Collider>();
        this._triggers = new List<Transform>();
        this._delayRemove = this.delayRemove;
        this._exitTriggerCountdown = -1f;
    }

    // The player leaves at once: every trigger is forgotten and the exit action runs if the enter action had.
    public void DisableTriggers()
    {
        if (this._triggers != null)
        {
            this._triggers.Clear();
        }
        this._exitTriggerCountdown = -1f;
        if (this._acted)
        {
            this._acted = false;
            this.ExitTriggerAction();
        }
    }

    public void Start()
    {
    }

    public virtual void OnDisable()
    {
        if (Application.isPlaying)
        {
            this.DisableTriggers();
        }
        this._exitTriggerCountdown = -1f;
    }

    public void OnTriggerEnter(Collider other)
    {
        // Only the exact collider found on the Player in Awake counts; other colliders on the
        // player's hierarchy are ignored here.
        if (other == this._playerCollider && this.TriggerEnterExtraCheck(other))
        {
            this.TriggerEnter(other, base.transform);
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (other == this._playerCollider)
        {
            this.TriggerExit(other, base.transform);
        }
    }

    public virtual bool TriggerEnterExtraCheck(Collider other)
    {
        if (!Application.isPlaying)
        {
            return false;
        }
        if (this.triggerEnterTargetFacing)
        {
            return base.CurLookAngle < this.triggerEnterTargetFacingMaxLookAngle;
        }
        // With no facing requirement, entry passes unless line of sight is on and the player is
        // missing or out of sight.
        return !this.checkLineOfSight || (this.Player != null && this.PlayerInSightOfAngle());
    }

    public virtual bool TriggerUpdateExtraCheck(Transform trigger)
    {
        if (!Application.isPlaying || this.Player == null)
        {
            return false;
        }
        if (this.triggerEnterTargetFacingInProgress)
        {
            return base.CurLookAngle < this.triggerEnterTargetFacingMaxLookAngle;
        }
        return !this.checkLineOfSight || this.PlayerInSightOfAngle();
    }

    public override void TriggerEnter(Collider other, Transform trigger)
    {
        // Every accepted entry runs EnterTriggerAction again, even when _acted is already true,
        // and the same transform can be added more than once.
        if ((other.CompareTag("Player") || Player.IsAncestor(other.transform)) && base.enabled)
        {
            this._triggers.Add(trigger);
            // _delayRemove is -1 only after an exit has finished, so this restores the configured
            // delay for the next exit.
            if (this._delayRemove == -1f)
            {
                this._delayRemove = this.delayRemove;
            }
            this._exitTriggerCountdown = -1f;
            this._acted = true;
            this.EnterTriggerAction();
        }
    }

    public override void TriggerExit(Collider other, Transform trigger)
    {
        if (other.CompareTag("Player") || Player.IsAncestor(other.transform))
        {
            if (this._triggers.Contains(trigger))
            {
                this._triggers.Remove(trigger);
            }
            // The countdown starts only once the last stored entry is gone; each exit removes just
            // one occurrence.
            if (this._triggers.Count == 0)
            {
                this._exitTriggerCountdown = this._delayRemove;
            }
        }
    }

    public virtual void Update()
    {
        if (this.Player.IsDead)
        {
            this.DisableTriggers();
            return;
        }
        // Failing the extra check while inside behaves like leaving: the stored entries are
        // dropped and the exit countdown starts.
        if (this._acted && this._exitTriggerCountdown == -1f && !this.TriggerUpdateExtraCheck(base.transform))
        {
            this._triggers.Clear();
            this._exitTriggerCountdown = this._delayRemove;
        }
        if (this._exitTriggerCountdown != -1f)
        {
            // Example: with delayRemove 2 at 60 frames per second, the countdown lasts about 120
            // frames; a re-entry before then resets it to -1 and the exit never runs.
            this._exitTriggerCountdown -= Time.deltaTime;
            if (this._exitTriggerCountdown <= 0f)
            {
                this._exitTriggerCountdown = -1f;
                this._delayRemove = -1f;
                this._acted = false;
                this.ExitTriggerAction();
            }
        }
    }

    [Tooltip("How many seconds the player needs to stay out of this trigger to be removed")]
    public float delayRemove;

    [Tooltip("If set to a number that isn't -1 delay remove will be random between this and delayRemove")]
    public float delayRemoveMax;

    public float _delayRemove;

    public Player _player;

    public GameObject _playerGameObject;

    public List<Transform> _triggers;

    public bool _acted;

    public float _exitTriggerCountdown;

    public Collider _playerCollider;
}
