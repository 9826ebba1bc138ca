/*
 * Makes a character's behavior tree react to the player entering or leaving its trigger. The
 * blackboard comes from a parent Character, a parent Blackboard, or a named scene reference in
 * Start; with none found, the enter and exit actions do nothing beyond raising onTrigger. Entering
 * sets the configured blackboard variables, flags the player as targeted on CharacterHandler and
 * can join the ActorManager target group; exiting undoes these. Entering and staying inside can
 * also require climbing and closeness to scaledChase.
 */
using System;
using NodeCanvas.Framework;
using UnityEngine;
using UnityEngine.Serialization;


public class TriggerPlayer : TriggerOnlyByPlayer
{
    public event Action<Player> onTrigger;

    public Vector3 ScaledChaseFacing
    {
        get
        {
            // Without scaledChase this is the trigger's own forward, not flattened. Otherwise the
            // chase forward is projected onto the horizontal plane and normalized: (0, 0.6, 0.8)
            // becomes (0, 0, 1), and a straight-up forward gives the zero vector.
            if (!this.scaledChase)
            {
                return base.transform.forward;
            }
            return Vector3.ProjectOnPlane(this.scaledChase.forward, Vector3.up).normalized;
        }
    }

    public override void Awake()
    {
        // Runs before base.Awake; a Character's own blackboard takes precedence over any
        // Blackboard component on a parent.
        if (this.blackboardOwner == null)
        {
            this.ownerCharacter = base.GetComponentInParent<Character>();
            if (this.ownerCharacter != null)
            {
                this.blackboardOwner = this.ownerCharacter.Blackboard;
            }
            else
            {
                this.blackboardOwner = base.GetComponentInParent<Blackboard>();
            }
        }
        base.Awake();
    }

    public void Start()
    {
        // Scene references are resolved in Start, after Awake, as the last fallback for both
        // fields.
        if (this.blackboardOwner == null)
        {
            this.TryGetSceneRefBlackboardOwner();
        }
        if (this.boosCombatLookAt == null)
        {
            this.TryGetSceneRefBossLookAt();
        }
    }

    public override void OnDisable()
    {
        // Without a CharacterHandler the method returns before base.OnDisable, so the stored
        // entries and countdown are left as they are.
        if (CharacterHandler.Instance == null)
        {
            return;
        }
        CharacterHandler.Instance.playerIsTargeted = false;
        if (this.blackboardOwner != null)
        {
            this.blackboardOwner.SetVariableValue(this.bvPlayerTarget, false);
        }
        if (base.enabled && (this.registerGroup || this.registerCombat))
        {
            // base.OnDisable then runs DisableTriggers during play, which also calls
            // ExitTriggerAction if the enter action had run.
            ActorManager.Instance.TargetGroupLeave(this.ownerCharacter, this.registerCombat, false);
        }
        base.OnDisable();
    }

    public void TryGetSceneRefBlackboardOwner()
    {
        // The result of GetGameObjectRef is used directly; an empty reference string skips the
        // lookup.
        if (this.blackboardOwner == null && this.blackboardOwnerSceneRef != "")
        {
            this.blackboardOwner = GameObjectSceneReferences.GetGameObjectRef(this.blackboardOwnerSceneRef).GetComponent<Blackboard>();
        }
    }

    public void TryGetSceneRefBossLookAt()
    {
        if (this.boosCombatLookAt == null && this.bossCombatLookAtSceneRef != "")
        {
            this.boosCombatLookAt = GameObjectSceneReferences.GetGameObjectRef(this.bossCombatLookAtSceneRef).transform;
        }
    }

    public override bool TriggerEnterExtraCheck(Collider other)
    {
        if (!Application.isPlaying)
        {
            return false;
        }
        if (this.triggerEnterTargetFacing)
        {
            if (base.CurLookAngle >= this.triggerEnterTargetFacingMaxLookAngle)
            {
                return false;
            }
        }
        else if (this.checkLineOfSight && (!(this.Player != null) || !this.PlayerInSightOfAngle()))
        {
            return false;
        }
        if (this.requireClimb && !this.Player.InClimb)
        {
            return false;
        }
        // Example: with maxChaseDistanceFromCenter 10, a player 12 units from scaledChase is
        // rejected, while one 8 units away passes.
        if (this.scaledChase != null && Vector3.Distance(this.scaledChase.position, this.Player.transform.position) > this.maxChaseDistanceFromCenter)
        {
            return false;
        }
        return true;
    }

    public override bool TriggerUpdateExtraCheck(Transform trigger)
    {
        // This distance test runs first, so straying beyond maxChaseDistanceFromCenter while
        // inside makes the base Update start the exit countdown.
        if (this.scaledChase && this.Player && Vector3.Distance(this.scaledChase.position, this.Player.transform.position) > this.maxChaseDistanceFromCenter)
        {
            return false;
        }
        if (!Application.isPlaying || this.Player == null)
        {
            return false;
        }
        if (this.triggerEnterTargetFacingInProgress)
        {
            if (base.CurLookAngle >= this.triggerEnterTargetFacingMaxLookAngle)
            {
                return false;
            }
        }
        else if (this.checkLineOfSight && !this.PlayerInSightOfAngle())
        {
            return false;
        }
        return true;
    }

    public override void EnterTriggerAction()
    {
        if (this.onTrigger != null)
        {
            // onTrigger is raised before the blackboard check, so listeners hear every entry even
            // when there is no blackboard.
            this.onTrigger(this._player);
        }
        if (this.blackboardOwner == null)
        {
            return;
        }
        if (this.registerGroup || this.registerCombat)
        {
            ActorManager.Instance.TargetGroupEnter(this.ownerCharacter, this.registerCombat, this.playCombatSkirmishMusic);
        }
        if (this.bvPlayerTarget != "")
        {
            this.blackboardOwner.SetVariableValue(this.bvPlayerTarget, true);
        }
        if (this.bvGameObjectTarget != "" && this.Player != null)
        {
            this.blackboardOwner.SetVariableValue(this.bvGameObjectTarget, this.Player.gameObject);
            // playerIsTargeted is set only when the GameObject variable is filled, but every exit
            // with a blackboard clears it.
            CharacterHandler.Instance.playerIsTargeted = true;
        }
    }

    public override void ExitTriggerAction()
    {
        if (this.blackboardOwner == null)
        {
            return;
        }
        if (this.registerGroup || this.registerCombat)
        {
            ActorManager.Instance.TargetGroupLeave(this.ownerCharacter, this.registerCombat, this.playCombatSkirmishMusic);
        }
        if (this.bvPlayerTarget != "")
        {
            this.blackboardOwner.SetVariableValue(this.bvPlayerTarget, false);
        }
        // The GameObject variable keeps pointing at the player if the player is dead at exit.
        if (!this.Player.IsDead && this.bvGameObjectTarget != "" && this.Player != null)
        {
            this.blackboardOwner.SetVariableValue(this.bvGameObjectTarget, null);
        }
        CharacterHandler.Instance.playerIsTargeted = false;
    }

    public void AddToIgnore(Collider inCollider)
    {
    }

    public void RemoveIgnoreCollider(Collider inCollider)
    {
    }

    public override void Update()
    {
        base.Update();
        // The bool is re-asserted every frame whether or not the player is inside, so anything
        // else setting it false is overwritten on the next Update.
        if (this.bvPlayerTarget != "" && this.blackboardOwner != null && this.setPlayerTargetOnUpdate && base.enabled)
        {
            this.blackboardOwner.SetVariableValue(this.bvPlayerTarget, true);
        }
    }

    [Tooltip("Which behavior tree we want to set the target transform.")]
    public Blackboard blackboardOwner;

    public Character ownerCharacter;

    public string blackboardOwnerSceneRef;

    public bool requireBlackboardOwner;

    [Tooltip("When this trigger we also want to tell Master AI is in combat or not")]
    public bool registerCombat;

    public Transform boosCombatLookAt;

    public string bossCombatLookAtSceneRef;

    public bool playCombatSkirmishMusic;

    [Tooltip("When this trigger we also want to enter the target group AI")]
    public bool registerGroup;

    [Tooltip("The target Behavior Tree Player Variable we want to set when player enter/exit this trigger.")]
    [FormerlySerializedAs("m_TargetString")]
    public string bvPlayerTarget;

    [Tooltip("if set to true, the player target will keep setting true on update, this is useful is multiple things are setting this trigger.")]
    public bool setPlayerTargetOnUpdate;

    [Tooltip("The target Behavior Tree GameObject Variable we want to set when player enter/exit this trigger.")]
    [FormerlySerializedAs("targetGameObject")]
    public string bvGameObjectTarget;

    [Tooltip("The target player need to be climbing or not")]
    public bool requireClimb;

    [Tooltip("If a transform is assigned it will try to match the ChaseTarget but be constrained to the maxChaseDistanceFromCenter.")]
    public Transform scaledChase;

    [Tooltip("Used for scaledChase, this is the distance from center the chase is allowed to go.")]
    public float maxChaseDistanceFromCenter;
}
