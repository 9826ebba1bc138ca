/*
 * Turns trigger contacts into damage, player stat changes, knockback and destruction effects.
 * TriggerEnter drops the player in the cases it is set to skip and lets an able shield deflect the
 * trigger, then hands the contact to the base class. TriggerUpdateExtraCheck returns false when
 * the trigger moves too slowly or in the wrong direction, using positions sampled in _previousPos,
 * and leaves the result in _velocity. The enter, update and exit actions then react to the
 * contact: ApplyAttack does the work for each target, and HitForce sizes the knockback from that
 * stored _velocity. The _damaged, _hitItems and inherited _attackActors lists are cleared on
 * disable, on some exits and, for one-frame triggers, on the frame after activation.
 */
using System;
using System.Collections.Generic;
using NodeCanvas.Framework;
using TalneRex;
using UnityEngine;
using UnityEngine.Serialization;


public class TriggerHitOrGrab : TriggerByActor
{
    /// <summary>
    /// Raised once for each target that ApplyAttack damages, after the health change, stats, effect
    /// and sound.
    /// </summary>
    public event Action onStrikeEvent;

    public override void Awake()
    {
        base.Awake();
        // Unlike the lists, this dictionary is never cleared, so the attack time gap still applies
        // to a target that re-enters after the trigger is disabled and enabled again.
        this._lastDamageTime = new Dictionary<Actor, float>();
        // Looked up on this object or a parent, so it may be null; then the same-faction and
        // self-hit checks never match.
        this._self = base.GetComponentInParent<Actor>();
    }

    public void OnEnable()
    {
        // Restarting the sample point on enable keeps the first velocity from spanning the time
        // the trigger was off.
        this._previousPos = base.transform.position;
        // New lists are made on each enable.
        this._damaged = new List<Actor>();
        this._hitItems = new List<Item>();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        this._damaged.Clear();
        this._hitItems.Clear();
        // _attackActors comes from the base class and is cleared together with this class's own
        // lists.
        this._attackActors.Clear();
    }

    public override void TriggerEnter(Collider other, Transform trigger)
    {
        if (!base.enabled)
        {
            return;
        }
        // The player is matched by the collider's tag or by Player.IsAncestor on its transform.
        if (this.ignorePlayer && (other.CompareTag("Player") || Player.IsAncestor(other.transform)))
        {
            return;
        }
        // A dead player is skipped even when ignorePlayer is off.
        if (Player.IsAncestor(other.transform) && Player.Instance.IsDead)
        {
            return;
        }
        // Only when the collider is the shield's hit zone and the shield can recoil: the shield is
        // pushed by twice the trigger's forward vector and the base enter handling is skipped.
        if (this.allowShieldRecoil && Player.IsAncestor(other.transform) && Player.Instance.Shield != null && Player.Instance.Shield.IsHitZone(other) && Player.Instance.Shield.CanRecoil())
        {
            Player.Instance.Shield.Recoil(base.transform.forward * 2f);
            return;
        }
        base.TriggerEnter(other, trigger);
    }

    public override bool TriggerUpdateExtraCheck(HitInfo inActivator)
    {
        // Keeps the earlier position, because the speed check below overwrites _previousPos before
        // the direction check needs it.
        Vector3 previousPos = this._previousPos;
        if (this.hitSpeedThreshold > 0f)
        {
            // Displacement over smoothed frame time, with 0.001 s as the lowest divisor; e.g. 0.1
            // m in 0.02 s is 5 m/s, which fails a hitSpeedThreshold of 6.
            this._velocity = (base.transform.position - this._previousPos) / Mathf.Max(Time.smoothDeltaTime, 0.001f);
            this._previousPos = base.transform.position;
            if (this._velocity.magnitude < this.hitSpeedThreshold)
            {
                return false;
            }
        }
        if (this.velocityDirectionCheck != Vector3.zero)
        {
            if (this.directionInWorld)
            {
                // In world space this is the vector from the current position back to the previous
                // one, not divided by time; only its direction matters to the angle test.
                this._velocity = previousPos - base.transform.position;
            }
            else
            {
                // Both points are converted into the trigger's current local frame, so the vector
                // is taken relative to its rotation; the division by time does not change the
                // angle.
                this._velocity = (base.transform.InverseTransformPoint(previousPos) - base.transform.InverseTransformPoint(base.transform.position)) / Mathf.Max(Time.deltaTime, 0.001f);
            }
            this._previousPos = base.transform.position;
            // Vector3.Angle gives 0 to 180 degrees; e.g. with velocityAngleMax 45, movement 60
            // degrees off velocityDirectionCheck fails.
            if (Vector3.Angle(this._velocity, this.velocityDirectionCheck) > this.velocityAngleMax)
            {
                return false;
            }
        }
        // When neither check ran, _velocity is still refreshed here so HitForce can read it;
        // otherwise it holds what the last check computed.
        if (this.useForceFromVelocity && this.hitSpeedThreshold <= 0f && this.velocityDirectionCheck == Vector3.zero)
        {
            this._velocity = (base.transform.position - this._previousPos) / Mathf.Max(Time.smoothDeltaTime, 0.001f);
            this._previousPos = base.transform.position;
        }
        return true;
    }

    public override void EnterTriggerAction(HitInfo inActivator)
    {
        // This early exit for a shared faction only covers Friendly and Enemy owners.
        if (this._self != null && inActivator.owner != null && this._self.Faction == inActivator.owner.Faction && (this._self.Faction == Actor.FactionEnum.Friendly || this._self.Faction == Actor.FactionEnum.Enemy))
        {
            return;
        }
        if (this.oneFrameOff)
        {
            // Update disables the triggers on any frame after this one.
            this._activateFrame = Time.frameCount;
        }
        // Pulls the player off the climb, and when the threshold option is on, only if
        // CalcFlyForce for damageAmount exceeds 1.
        if (this.forceReleaseClimb && Player.Instance && Player.Instance.InClimb && (!this.onlyForceReleaseIfOverPushFlyThreshold || Player.Instance.PushBackCharacter.CalcFlyForce(Player.Instance, this.damageAmount) > 1f))
        {
            Player.Instance.EnterClimb(null, Vector3.zero, false);
        }
        // On-enter triggers attack once here with the _hitInfo field, whose only field set here is
        // the inflictor; continuous ones attack from UpdateTriggerAction.
        if (this.damageOnlyOnceOnEnter)
        {
            this._hitInfo.inflictor = base.transform;
            if (this.inflictorProxy)
            {
                this._hitInfo.inflictor = this.inflictorProxy;
            }
            if (inActivator.owner != null)
            {
                base.Attack(inActivator.owner, this._hitInfo);
            }
            else
            {
                base.Attack(null, this._hitInfo);
            }
        }
        if (this.energyExplosion)
        {
            EnergyController.Instance.Explosion(0.4f);
        }
        // A proxy-tagged collider, or one on layer 22 or 23, whose parent is registered with
        // DestructionMgr sets off that parent's destructible explosion at the hit point, and
        // nothing after this runs.
        if ((inActivator.colObj.CompareTag("DestructorProxy") || inActivator.colObj.CompareTag("DestructibleProxy") || inActivator.colObj.CompareTag("EmptyProxy") || inActivator.colObj.layer == 23 || inActivator.colObj.layer == 22) && inActivator.colObj.transform.parent && DestructionMgr.Instance[inActivator.colObj.transform.parent.gameObject] != null)
        {
            DestructionMgr.Instance[inActivator.colObj.transform.parent.gameObject].ActivateDestructibleObjectExplosion(inActivator.hitPoint.point, inActivator.hitPoint.normal);
            return;
        }
        // A DestructionExplosionTrigger collider sets off the destructible named by its parent's
        // ExplosionTrigger; a parent without that component is ignored.
        if (inActivator.colObj.CompareTag("DestructionExplosionTrigger") && inActivator.colObj.transform.parent)
        {
            ExplosionTrigger component = inActivator.colObj.transform.parent.GetComponent<ExplosionTrigger>();
            if (component != null)
            {
                component.m_Destructible.ActivateDestructibleObjectExplosion(inActivator.hitPoint.point, inActivator.hitPoint.normal, false);
            }
        }
    }

    public override void ExitTriggerAction(HitInfo inActivator)
    {
        // Continuous triggers, when anything but an Npc_Ragdoll collider leaves, clear their hit
        // lists so targets can be hit again; a _previousPos of exactly zero is taken as unset and
        // only filled in.
        if (!this.damageOnlyOnceOnEnter && !inActivator.collider.CompareTag("Npc_Ragdoll"))
        {
            if (this._previousPos == Vector3.zero)
            {
                this._previousPos = base.transform.position;
                return;
            }
            this._damaged.Clear();
            this._hitItems.Clear();
            this._attackActors.Clear();
            return;
        }
        else if (this.forceReleaseClimb && Player.Instance.InClimb && Player.Instance.m_targetClimbable != null && Player.Instance.m_targetClimbable.TopTarget != null)
        {
            float y;
            // For on-enter triggers or ragdoll exits, the player is released from the climb unless
            // Actor.IsParent links trigger and player in either direction and the trigger sits
            // under the climbable's TopTarget.
            if ((!Actor.IsParent(Player.Instance.transform, base.transform, out y) && !Actor.IsParent(base.transform, Player.Instance.transform, out y)) || !base.transform.IsChildOf(Player.Instance.m_targetClimbable.TopTarget))
            {
                Player.Instance.EnterClimb(null, Vector3.zero, false);
            }
        }
    }

    public override void Update()
    {
        base.Update();
        // _activateFrame starts at 0, so before any activation this also clears and disables on
        // every frame.
        if (this.oneFrameOff && Time.frameCount > this._activateFrame)
        {
            this._damaged.Clear();
            this._hitItems.Clear();
            this._attackActors.Clear();
            this.DisableTriggers();
        }
    }

    // While inside, a trigger that does not damage only on enter keeps attacking, one hit per attack time gap.
    public override void UpdateTriggerAction(HitInfo inActivator)
    {
        // Without an owner there is no one to attack; on-enter triggers attacked in
        // EnterTriggerAction instead.
        if (this.damageOnlyOnceOnEnter || inActivator.owner == null)
        {
            return;
        }
        if (this._self != null && this._self.Faction == inActivator.owner.Faction && (this._self.Faction == Actor.FactionEnum.Friendly || this._self.Faction == Actor.FactionEnum.Enemy))
        {
            return;
        }
        // Stored in the field that EnterTriggerAction also reads.
        this._hitInfo = inActivator;
        this._hitInfo.inflictor = this.inflictorProxy ? this.inflictorProxy : base.transform;
        base.Attack(inActivator.owner, this._hitInfo);
    }

    public override void ApplyAttack(Actor inTarget, HitInfo inHitInfo)
    {
        // Null, self and dead targets get nothing at all.
        if (inTarget == null || inTarget == this._self || inTarget.IsDead)
        {
            return;
        }
        float lastTime;
        // Within attackTimeGap seconds of the last damage to this target, the hit is dropped and
        // the target taken out of _attackActors; e.g. gap 0.5, last damage at 10.2 s, now 10.5 s:
        // 0.3 < 0.5, so no damage.
        if (this.attackTimeGap > 0f && this._lastDamageTime.TryGetValue(inTarget, out lastTime) && Time.time - lastTime < this.attackTimeGap)
        {
            this._attackActors.Remove(inTarget);
            return;
        }
        // Player and Friendly count as friendly and Enemy as enemy; any other faction is damaged
        // whatever the flags.
        bool friendly = inTarget.Faction == Actor.FactionEnum.Player || inTarget.Faction == Actor.FactionEnum.Friendly;
        bool enemy = inTarget.Faction == Actor.FactionEnum.Enemy;
        Player player = inTarget as Player;
        // A player in the air higher than playerJumpHeightCheck above the trigger gets neither
        // damage nor force.
        if (player != null && this.playerJumpHeightCheck > 0f && !player.state.onGround && player.transform.position.y - base.transform.position.y > this.playerJumpHeightCheck)
        {
            return;
        }
        // Falls back to the trigger's forward when the hit has no direction, which also keeps
        // LookRotation off a zero vector.
        Vector3 direction = inHitInfo.hitDirection.sqrMagnitude > 0f ? inHitInfo.hitDirection : base.transform.forward;
        if ((friendly && this.damageFriendlies) || (enemy && this.damageEnemies) || (!friendly && !enemy))
        {
            // An instant kill deals the target's current health; otherwise damageAmount is scaled
            // by DamageTypeMultipliers.Get for this target.
            float damage = this.instantKillTrigger ? inTarget.Health : this.damageAmount * DamageTypeMultipliers.Get(this.damageMultipliers, inTarget);
            // Damage goes in as a negative health change, with the hit collider's transform when
            // there is one.
            inTarget.AffectHealth(-damage, inHitInfo.hitPoint.point, Quaternion.LookRotation(direction).eulerAngles, inHitInfo.collider != null ? inHitInfo.collider.transform : null, this.damageType, this.triggerOnHit);
            if (player != null)
            {
                // Each stat amount is added as set, so negative values take away.
                player.stats.Cold += this.coldAmount;
                player.stats.Hunger += this.hungerAmount;
                player.stats.current.exhaustion.value += this.exhaustionAmount;
                player.stats.Stamina += this.staminaAmount;
            }
            this._damaged.Add(inTarget);
            // Only damaging hits restart the attack time gap.
            this._lastDamageTime[inTarget] = Time.time;
            if (this.hitEffect != null && this.hitEffect.transform != null)
            {
                // The effect faces back along the hit direction.
                UnityEngine.Object.Instantiate(this.hitEffect.transform, inHitInfo.hitPoint.point, Quaternion.LookRotation(-direction));
            }
            if (this.hitEffectSound != null)
            {
                this.hitEffectSound.Play(inTarget.transform);
            }
            if (this.onStrikeEvent != null)
            {
                this.onStrikeEvent();
            }
        }
        Character character = inTarget as Character;
        // Knockback does not depend on the damage branch: a character gets force when m_ForceScale
        // is positive and the force flag for its faction is on, so targets of neither faction
        // never get any.
        if (character != null && this.m_ForceScale > 0f && ((friendly && this.forceFriendlies) || (enemy && this.forceEnemies)))
        {
            // The direction is tilted up by upwardForceAdd and then normalized; e.g. forward
            // (0,0,1) with 1 gives about (0,0.71,0.71).
            character.AddOnHitForce((direction + Vector3.up * this.upwardForceAdd).normalized, this.HitForce(inTarget.transform.position), this.ignorePuppetMass, this.puppetForceDivider);
        }
        // Continuous triggers with a gap also drop the target from _attackActors after a hit.
        if (this.attackTimeGap > 0f && !this.damageOnlyOnceOnEnter)
        {
            this._attackActors.Remove(inTarget);
        }
    }

    // The push of a hit: from the trigger's speed or its scale and mass, stronger nearer the pivot, within the min and max.
    public float HitForce(Vector3 inTargetPosition)
    {
        // From velocity, speed times scale: 4 m/s with scale 2 gives 8; otherwise scale times
        // mass, with mass counted as 1 when zero or negative.
        float force = this.useForceFromVelocity ? this._velocity.magnitude * this.m_ForceScale : this.m_ForceScale * (this.mass > 0f ? this.mass : 1f);
        if (this.forceFromPivot && this.m_MaxDistance > this.m_MinDistance)
        {
            float distance = Vector3.Distance(base.transform.position, inTargetPosition);
            // Full force at or inside m_MinDistance, falling linearly to none at m_MaxDistance;
            // e.g. min 1, max 5, distance 3 gives half.
            force *= 1f - Mathf.InverseLerp(this.m_MinDistance, this.m_MaxDistance, distance);
        }
        // The upper bound is never below m_MinForce, so with m_MaxForce left at 0 the result is
        // exactly m_MinForce.
        return Mathf.Clamp(force, this.m_MinForce, Mathf.Max(this.m_MinForce, this.m_MaxForce));
    }

    /// <summary>
    /// Acts only when triggerOnHit is set and the hit owner has an Actor: stuns it, turns it toward
    /// the hit direction and fires its OnHit trigger, then returns whether that happened.
    /// </summary>
    public bool HitGrabTrigger(HitInfo inHitInfo)
    {
        if (this.triggerOnHit)
        {
            Actor component = inHitInfo.owner.GetComponent<Actor>();
            if (component != null)
            {
                component.Stunned();
                component.HitRotation(inHitInfo.hitDirection);
                component.Animator.SetTrigger("OnHit");
                // Clears any OnHitFinished trigger still pending on the animator, so it is not
                // carried into this reaction.
                component.Animator.ResetTrigger("OnHitFinished");
                return true;
            }
        }
        return false;
    }

    [Header("Blackboard")]
    [Tooltip("The onwer of this trigger")]
    public Blackboard blackboardOwner;

    [Tooltip("The target Behavior Tree Player Variable we want to set when player got grabbed by this trigger.")]
    [FormerlySerializedAs("m_GrabPlayer")]
    public string bvPlayerGrab;

    [Header("Item Self")]
    public Transform selfTransform;

    [Tooltip("Do we want to automatic turn off after one frame")]
    public bool oneFrameOff;

    /// <summary>
    /// Frame of the last activation when oneFrameOff is set, compared with Time.frameCount in
    /// Update.
    /// </summary>
    public int _activateFrame;

    [Header("Who To Hit")]
    public bool ignorePlayer;

    /// <summary>
    /// Friendly here covers both the Player and Friendly factions.
    /// </summary>
    public bool damageFriendlies;

    public bool damageEnemies;

    public bool damageDestructibles;

    public bool damageItems;

    public bool forceFriendlies;

    public bool forceEnemies;

    public bool damagePDO;

    [Header("Grab")]
    [Tooltip("The camera controller to use for grab")]
    public TPCamera.ThirdPersonCameraController m_GrabCam;

    [Tooltip("Where we want to attach the player to once is grabbed")]
    public Transform m_GrabAttachPoint;

    [Tooltip("Setup triggers to inidicate grab, if the player is not hit by these grab trigger, then player just take damage")]
    public Transform[] m_GrabTrigger;

    [Tooltip("The active group component")]
    public SetActiveGroup m_ActiveGroup;

    [Tooltip("Once we grab, which trigger group need to deactivate, so we don't get multiple damage")]
    public string m_DeactivateGroup;

    [Header("Climb")]
    [Tooltip("Force Player to release climb")]
    public bool forceReleaseClimb;

    public bool onlyForceReleaseIfOverPushFlyThreshold;

    [Header("Damage, Cold and Force Check")]
    [Tooltip("0 means we don't want to check this trigger current move speed. Othewrwise the hit speed need to be over this value(meter per second)")]
    public float hitSpeedThreshold;

    [Tooltip("If is not (0,0,0) means we want to check the angle between velocity and this direction")]
    public Vector3 velocityDirectionCheck;

    [Tooltip("The velocity we use is in world or local space")]
    public bool directionInWorld;

    /// <summary>
    /// In degrees, compared with Vector3.Angle, so values of 180 or more never reject.
    /// </summary>
    [Tooltip("If the angle is bigger than this means no hit")]
    public float velocityAngleMax;

    [Tooltip("If this is set to non zero and the player is about to take damage, then it will check if the player is in jump and above the height from the shockwave.")]
    public float playerJumpHeightCheck;

    [Header("Damage/Stats")]
    [Tooltip("Damages anything as soon as it enters the trigger, but won't damage it twice until trigger is disabled.")]
    public bool damageOnlyOnceOnEnter;

    /// <summary>
    /// ApplyAttack checks it for each target through _lastDamageTime, even on on-enter triggers.
    /// </summary>
    [Tooltip("The time between each attack to consider valid damage")]
    public float attackTimeGap;

    [Tooltip("How much damage does in each attack")]
    public float damageAmount;

    public bool instantKillTrigger;

    public DamageTypeMultipliers[] damageMultipliers;

    [Tooltip("Use this string ID and current player difficulty to get damageAmount")]
    public string damageDifficulty;

    [Tooltip("Add Cold damage if this is the player")]
    public float coldAmount;

    [Tooltip("If true the player will cough while in this trigger, hungerAmount or exhaustionAmount must be greater than 0")]
    public bool forcePlayerCough;

    [Tooltip("Add Hunger damage if this is the player")]
    public float hungerAmount;

    [Tooltip("Add Exhaustion damage if this is the player")]
    public float exhaustionAmount;

    [Tooltip("Add or Subtract stamina from the player")]
    public float staminaAmount;

    [Tooltip("What type of attack is this.")]
    public Actor.OnHitType damageType;

    [Tooltip("If set to false the Actor hit will not react with a OnHit animation")]
    public bool triggerOnHit;

    [Header("Energy")]
    public bool energyExplosion;

    [Header("Fire")]
    public bool setItemsOnFire;

    [Header("Added Force")]
    [Tooltip("Use the current velocity of the trigger to determine the hit force")]
    public bool useForceFromVelocity;

    [Tooltip("Add force scale to ragdoll, 0 means no force")]
    public float m_ForceScale;

    [Tooltip("Factor the mass into the equation")]
    public float mass;

    [Tooltip("Adds more force in the +Y direction")]
    public float upwardForceAdd;

    [Tooltip("Minimum force")]
    public float m_MinForce;

    [Tooltip("Maximum force")]
    public float m_MaxForce;

    [Tooltip("Add force to items as well.")]
    public float itemForceMultiplier;

    [TalneRex.Utility.MinMaxRange(0f, 360f)]
    [Tooltip("we will limit/clamp the force direction within degree")]
    public TalneRex.Utility.MinMaxRange[] forceDirectionLimits;

    [Header("Added Force From Pivot")]
    [Tooltip("Force is applied relative to the pivot position using the the distance from pivot")]
    public bool forceFromPivot;

    [Tooltip("When the distance is less than this, you will receive the max force. Becausee close to the center the trigger")]
    public float m_MinDistance;

    [Tooltip("The farthest distance to receive the force")]
    public float m_MaxDistance;

    [Tooltip("PuppetMaster Characters by default use their mass to determine if they will be knocked down, this will ignore that and knock them down even on small forces.")]
    public bool ignorePuppetMass;

    /// <summary>
    /// Passed to AddOnHitForce with each knockback.
    /// </summary>
    [Tooltip("Leaving this at default (5) makes sure the player and puppets take a similar amount of force. MeleeWeapons will set it to 1")]
    public float puppetForceDivider;

    [Header("Force From Pivot, Structure Damage FX")]
    [Tooltip("Raycasts to anything with a tag of Rock and spawns the effect, makes it look like the structure is breaking apart.")]
    public PoolNames.PoolManagerObj structuralHitEffect;

    [Range(1f, 10f)]
    [Tooltip("The amount of structural hit effects to spawn")]
    public int structuralHitEffectCount;

    [Tooltip("The amount of time before each raycast check to spawn effects")]
    public float structuralHitWaitTime;

    public float _structuralHitWaitCurTime;

    [Tooltip("If assigned a radius around this target will be checked for ")]
    public Transform structuralHitEffectTarget;

    [Tooltip("The radius around the target to check for objects to hit.")]
    public float structuralHitEffectCheckRadius;

    public LayerMask structuralHitLayers;

    public string[] structuralHitTags;

    [Header("Wind Effects")]
    public float windIntensity;

    public float windRadius;

    [Tooltip("Tthe wind will blow from the pivot to this point")]
    public Transform windTarget;

    [Header("Slow Time Effect")]
    [Tooltip("Anytime damage is applied from this trigger time is slowed for a split second.")]
    public bool slowTimeOnHit;

    public float slowTimeOnHitTime;

    public AnimationCurve slowTimeOnHitCurve;

    [Header("Recoil")]
    public bool allowShieldRecoil;

    [Header("FX/Sound")]
    [Tooltip("An Sound to play when hit")]
    public PoolNames.MasterAudioSound hitEffectSound;

    [Tooltip("An Effect to play on the target when hit")]
    public PoolNames.PoolManagerObj hitEffect;

    public bool _ownerIsEnemy;

    /// <summary>
    /// Last sampled position; ExitTriggerAction takes Vector3.zero as not yet set.
    /// </summary>
    public Vector3 _previousPos;

    /// <summary>
    /// Holds a speed in m/s or, after the direction check, a displacement vector; HitForce reads
    /// its magnitude.
    /// </summary>
    public Vector3 _velocity;

    public Dictionary<Actor, float> _lastDamageTime;

    public Actor _self;

    /// <summary>
    /// Targets damaged since the lists were last cleared; ApplyAttack adds to it.
    /// </summary>
    public List<Actor> _damaged;

    public List<Item> _hitItems;

    public WeatherManager.ClothOverride _clothOverride;

    public float _currentSlowTime;
}
