/*
 * Makes a behavior tree react to projectiles or weapons entering its trigger. A hit counts when
 * the collider is tagged Projectile or Weapon, is not in the ignore list and has a Projectile
 * component on itself or a parent; optionally it must also match an attach effect or arrow type. A
 * counted hit writes the fire location and a hit flag to the blackboard, can swap pooled objects
 * and turn off the ignored colliders, and then sends every configured message. Leaving the trigger
 * does nothing.
 */
using System;
using NodeCanvas.Framework;
using PathologicalGames;
using TalneRex;
using TalneRex.Data;
using UnityEngine;
using UnityEngine.Serialization;


public class TriggerProjectile : TriggerParent
{
    public override void Awake()
    {
        if (this.blackboardOwner == null)
        {
            this.blackboardOwner = base.GetComponentInParent<Blackboard>();
        }
        base.Awake();
    }

    public void OnEnable()
    {
        // Awake has already taken the nearest parent Blackboard, so GetRootBlackboard fills the
        // field only if that search found nothing.
        if (this.autoAssignBlackboardOnEnable && this.blackboardOwner == null)
        {
            this.blackboardOwner = base.transform.GetRootBlackboard();
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        this.TriggerEnter(other, base.transform);
    }

    public override void TriggerEnter(Collider other, Transform trigger)
    {
        // Without a blackboard every hit is ignored, including the messages and pool changes.
        if (this.blackboardOwner == null)
        {
            return;
        }
        if ((other.CompareTag("Projectile") || other.CompareTag("Weapon")) && !this.IsIgnore(other))
        {
            Projectile componentInParent = other.GetComponentInParent<Projectile>();
            if (!(componentInParent == null))
            {
                Projectile srprojectile = componentInParent;
                if (srprojectile != null)
                {
                    // With the requirement on, a projectile passes if either test matches; each
                    // test returns false when its own requirement is unset, so leaving both unset
                    // rejects every projectile.
                    if (this.requireAttachEffectOrArrowType && !this.IsMatchingAttachEffect(other.transform) && !this.IsMatchingArrowType(other.transform))
                    {
                        return;
                    }
                    if (this.bvVector3FirePosition != "")
                    {
                        this.blackboardOwner.SetVariableValue(this.bvVector3FirePosition, srprojectile.FireLocation);
                    }
                    if (this.bvBoolHit != "")
                    {
                        this.blackboardOwner.SetVariableValue(this.bvBoolHit, true);
                    }
                    if (this.setInActiveOnHit)
                    {
                        // Each destroyOnHit object is despawned from the pool named Misc, and each
                        // setActiveOnHit object spawns a pooled instance there that is then
                        // activated; the ignore colliders are disabled afterwards.
                        int i = 0;
                        int num = this.destroyOnHit.Length;
                        while (i < num)
                        {
                            PoolManager.Pools["Misc"].Despawn(this.destroyOnHit[i].transform, false);
                            i++;
                        }
                        int j = 0;
                        int num2 = this.setActiveOnHit.Length;
                        while (j < num2)
                        {
                            PoolManager.Pools["Misc"].Spawn(this.setActiveOnHit[j].transform).gameObject.SetActive(true);
                            j++;
                        }
                        Collider[] array = this.ignore;
                        for (int k = 0; k < array.Length; k++)
                        {
                            array[k].enabled = false;
                        }
                    }
                    // Messages go out on every counted hit, whether or not setInActiveOnHit is
                    // set; DontRequireReceiver means a receiver without the named method raises no
                    // error.
                    int l = 0;
                    int num3 = this.m_SendMessages.Length;
                    while (l < num3)
                    {
                        this.m_SendMessages[l].m_MessageReciever.SendMessage(this.m_SendMessages[l].m_Method, this.m_SendMessages[l].m_MethodParameter, SendMessageOptions.DontRequireReceiver);
                        l++;
                    }
                }
            }
        }
    }

    public bool IsMatchingArrowType(Transform target)
    {
        // An empty type list means the arrow type never matches.
        if (this.requiredArrowTypes.Length == 0)
        {
            return false;
        }
        if (target != null)
        {
            Projectile componentInParent = target.GetComponentInParent<Projectile>();
            if (componentInParent != null)
            {
                int i = 0;
                int num = this.requiredArrowTypes.Length;
                while (i < num)
                {
                    // Example: with one type in requiredArrowTypes, only a projectile whose
                    // Data.ProjectileType equals it matches; the first match returns.
                    if (this.requiredArrowTypes[i] == componentInParent.Data.ProjectileType)
                    {
                        return true;
                    }
                    i++;
                }
            }
        }
        return false;
    }

    public bool IsMatchingAttachEffect(Transform target)
    {
        // With no required effect the test fails, so a projectile with no attach effect is never
        // treated as a match.
        if (this.attachEffectRequired == null)
        {
            return false;
        }
        if (target != null)
        {
            Projectile componentInParent = target.GetComponentInParent<Projectile>();
            if (componentInParent != null && componentInParent.attachEffect == this.attachEffectRequired)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsIgnore(Collider inCollider)
    {
        if (this.ignore.Length != 0)
        {
            for (int i = 0; i < this.ignore.Length; i++)
            {
                // Colliders are compared by identity; the same array is also the set disabled
                // after a hit.
                if (inCollider == this.ignore[i])
                {
                    return true;
                }
            }
        }
        return false;
    }

    public override void TriggerExit(Collider other, Transform trigger)
    {
    }

    [Tooltip("The messages that will be sent when a projectile enters the trigger")]
    public TriggerProjectile.SendStringMessage[] m_SendMessages;

    [Tooltip("On enable this will look for the root blackboard owner and automatically assign it.")]
    public bool autoAssignBlackboardOnEnable;

    [Tooltip("If hit by a projectile this will disable.")]
    public bool setInActiveOnHit;

    [Tooltip("The onwer of this trigger")]
    public Blackboard blackboardOwner;

    [Tooltip("The target Behavior Tree bool Variable we want to set to true when a projectile hit this trigger.")]
    [FormerlySerializedAs("m_SharedBoolName")]
    public string bvBoolHit;

    [Tooltip("The target Behavior Tree Vector3 Variable we want to set for the intial/source fire location to hit this trigger. Like where the arrow is fired.")]
    public string bvVector3FirePosition;

    [Tooltip("Either the arrow needs to the specific attach type, or it needs to a certain kind of arrow.")]
    public bool requireAttachEffectOrArrowType;

    public Item.AttachEffect attachEffectRequired;

    public SRProjectile.ProjectileType[] requiredArrowTypes;

    [Tooltip("What collider we want to ignore")]
    public Collider[] ignore;

    public GameObject[] destroyOnHit;

    public GameObject[] setActiveOnHit;

    /// <summary>
    /// Each entry names a receiver, a method and one string argument for SendMessage.
    /// </summary>
    [Serializable]
    public class SendStringMessage
    {
        [Tooltip("The GameObject to send the message to")]
        public GameObject m_MessageReciever;

        [Tooltip("The Method to call on the m_MessageReciever GameObject")]
        public string m_Method;

        [Tooltip("The string parameter for the method")]
        public string m_MethodParameter;
    }
}
