/*
 * Drives a character's full-body biped IK effectors, and optional per-limb LimbIK solvers, from a
 * list of named triggers. SetSolverByName finds a trigger by its triggerName and passes that
 * trigger's target transform for one limb to SetupIKEffector. SetupIKEffector sets the effector's
 * target, weights and raycast settings, and for feet the trigger's particle is also spawned at the
 * foot. ForceFadeOutIKWeight later tweens a foot's LimbIK weights and raycast distance back to
 * zero. The lookups by enum name and the weight properties read or write the same solvers these
 * calls set.
 */
using TalneRex.Patterns;
using RootMotion.FinalIK;
using UnityEngine;

public class FadeFBBIK : MonoBehaviour {

    public FullBodyBipedIK fullBodyBipedIK;

    [Header("Optional: Use Instead of FBBIK")]
    public LimbIK leftFootLimbIK;
    public LimbIK rightFootLimbIK;

    public LimbIK leftHandLimbIK;
    public LimbIK rightHandLimbIK;

    /// <summary>
    /// Searched in order, and only the first match is used. SetSolverByName matches on triggerName,
    /// while the other two lookups match on the name of isInTriggerOrDefaultBehavior.
    /// </summary>
    public TriggerFadeFBBIK[] triggerFadeFBBIKs;

    [Tooltip("What the attacks' tracking rays hit")]
    public LayerMask attackRaycastLayer = ~0;

    // Which limbs an attack state's IK has taken over and not yet let go: set as the state takes a limb, cleared as it lets go.
    [System.Serializable]
    public class IKReset
    {
        public bool leftHand, rightHand, leftFoot, rightFoot;
    }

    public IKReset ikReset = new IKReset();

    public IKSolverFullBodyBiped solver { get { return fullBodyBipedIK.solver; } }

    /// <summary>
    /// True when any trigger's isInTriggerOrDefaultBehavior value, as text, equals inName with case
    /// counted. For example, a LeftFoot trigger matches "LeftFoot" but not "leftfoot". An empty
    /// array gives false.
    /// </summary>
    public bool CheckIfInTrigger(string inName)
    {
        for(int i = 0; i < triggerFadeFBBIKs.Length; i++)
        {
            string lStr = triggerFadeFBBIKs[i].isInTriggerOrDefaultBehavior.ToString();
            if(string.Compare(lStr, inName) == 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Spawns the particle of the first trigger whose isInTriggerOrDefaultBehavior name equals
    /// inName, then stops. Only LeftFoot picks the left foot bone; any other matched target places
    /// the particle at the right foot bone.
    /// </summary>
    public void SpawnParticleAtIKPosition(string inName, Transform inTransform)
    {
        for(int i = 0; i < triggerFadeFBBIKs.Length; i++)
        {
            FadeFBBIKBehavior.IKTarget lTarget = triggerFadeFBBIKs[i].isInTriggerOrDefaultBehavior;
            string lStr = lTarget.ToString();

            if(string.Compare(lStr, inName) == 0)
            {
                if(lTarget == FadeFBBIKBehavior.IKTarget.LeftFoot)
                {
                    ParticlePool.GetOrCreateGlobalParticle(triggerFadeFBBIKs[i].particleObject, fullBodyBipedIK.solver.leftFootIK.transform);

                }
                else
                {
                    ParticlePool.GetOrCreateGlobalParticle(triggerFadeFBBIKs[i].particleObject, fullBodyBipedIK.solver.rightFootIK.transform);
                }

                return;
            }
        }
    }

    /// <summary>
    /// Applies only the first trigger whose triggerName equals inName, and only to the limb named
    /// by inTarget; if no name matches, nothing changes. inHeightPercentage is passed on as the
    /// effector's maxRaycastDistance, and inHeightOffset is used only for feet when inSetTracking
    /// is set.
    /// </summary>
    public void SetSolverByName(string inName, FadeFBBIKBehavior.IKTarget inTarget,  float inPositionWeight, float inRotationWeight, bool inSetTracking, bool inRaycast, float inHeightPercentage, float inHeightOffset)
    {
        for(int i = 0; i < triggerFadeFBBIKs.Length; i++)
        {
            if(string.Compare(triggerFadeFBBIKs[i].triggerName, inName) == 0)
            {
                switch(inTarget)
                {
                    case FadeFBBIKBehavior.IKTarget.LeftHand:
                        SetupIKEffector(fullBodyBipedIK.solver.leftHandEffector, leftHandLimbIK, triggerFadeFBBIKs[i].leftHandTransformTarget, inPositionWeight, inRotationWeight , inRaycast, inHeightPercentage);
                        break;
                    case FadeFBBIKBehavior.IKTarget.RightHand:
                        SetupIKEffector(fullBodyBipedIK.solver.rightHandEffector, rightHandLimbIK, triggerFadeFBBIKs[i].rightHandTransformTarget, inPositionWeight, inRotationWeight , inRaycast, inHeightPercentage);
                        break;
                    case FadeFBBIKBehavior.IKTarget.LeftFoot:
                        SetupIKEffector(fullBodyBipedIK.solver.leftFootEffector, leftFootLimbIK, triggerFadeFBBIKs[i].leftFootTransformTarget, inPositionWeight, inRotationWeight, inRaycast, inHeightPercentage);

                        // The particle spawns even when this trigger's foot target is null and
                        // SetupIKEffector therefore changed nothing.
                        ParticlePool.GetOrCreateGlobalParticle(triggerFadeFBBIKs[i].particleObject, fullBodyBipedIK.solver.leftFootIK.transform);
                        // Only the z of the foot effector's positionOffset is replaced, and x and
                        // y are kept. For example, an offset of (0.1, 0.2, 0) with inHeightOffset
                        // 0.5 becomes (0.1, 0.2, 0.5).
                        if(inSetTracking)
                        {
                            fullBodyBipedIK.solver.leftFootEffector.positionOffset = new Vector3(fullBodyBipedIK.solver.leftFootEffector.positionOffset.x, fullBodyBipedIK.solver.leftFootEffector.positionOffset.y, inHeightOffset);
                        }

                        break;
                    case FadeFBBIKBehavior.IKTarget.RightFoot:
                        SetupIKEffector(fullBodyBipedIK.solver.rightFootEffector, rightFootLimbIK, triggerFadeFBBIKs[i].rightFootTransformTarget, inPositionWeight, inRotationWeight , inRaycast, inHeightPercentage);

                        ParticlePool.GetOrCreateGlobalParticle(triggerFadeFBBIKs[i].particleObject, fullBodyBipedIK.solver.rightFootIK.transform);
                        if(inSetTracking)
                        {
                            fullBodyBipedIK.solver.rightFootEffector.positionOffset = new Vector3(fullBodyBipedIK.solver.rightFootEffector.positionOffset.x, fullBodyBipedIK.solver.rightFootEffector.positionOffset.y, inHeightOffset);
                        }
                        break;
                }

                // Leaving the loop at the first name match means a duplicate triggerName is never
                // applied twice.
                break;
            }
        }
    }

    /// <summary>
    /// With a null target, the effector and LimbIK are left exactly as they were. Otherwise the
    /// effector is given the target transform, while any LimbIK gets full weights and a copy of the
    /// target's position and rotation as they are at this call.
    /// </summary>
    public void SetupIKEffector(IKEffector inIKEffector, LimbIK inLimbIK, Transform inTargetObject, float inPositionWeight, float inRotationWeight, bool inRaycast, float inHeightPercentage)
    {
        if(inTargetObject == null)
            return;

        inIKEffector.target = inTargetObject;
        if(inLimbIK != null)
        {
            // For feet, these full weights are what ForceFadeOutIKWeight later tweens down from.
            inLimbIK.solver.IKPositionWeight = 1f;
            inLimbIK.solver.IKRotationWeight = 1f;
            inLimbIK.solver.IKPosition = inTargetObject.position;
            inLimbIK.solver.IKRotation = inTargetObject.rotation;
        }

        inIKEffector.positionWeight = inPositionWeight;
        inIKEffector.rotationWeight = inRotationWeight;

        inIKEffector.raycast = inRaycast;
        // The caller's height value is stored as the raycast distance, which is the value
        // ForceFadeOutIKWeight tweens to zero.
        inIKEffector.maxRaycastDistance = inHeightPercentage;
    }

    /// <summary>
    /// Only LeftFoot and RightFoot do anything; hand targets match no case. Each tween starts from
    /// the value read now and reaches 0 after inFadeTime, so a weight of 1 with inFadeTime 0.5
    /// falls to 0 in half a second. The foot's LimbIK must be assigned, because the weight
    /// properties read it directly. The FBBIK effector's own position and rotation weights are not
    /// touched.
    /// </summary>
    public void ForceFadeOutIKWeight(float inFadeTime, FadeFBBIKBehavior.IKTarget inTarget)
    {
        switch(inTarget)
        {
            case FadeFBBIKBehavior.IKTarget.LeftFoot:
                TweenManager.instance.TweenFloat(leftFootPositionWeight, 0f, inFadeTime, value => leftFootPositionWeight = value);

                TweenManager.instance.TweenFloat(leftFootRotationWeight, 0f, inFadeTime, value => leftFootRotationWeight = value);
                TweenManager.instance.TweenFloat(fullBodyBipedIK.solver.leftFootEffector.maxRaycastDistance, 0f, inFadeTime, value => fullBodyBipedIK.solver.leftFootEffector.maxRaycastDistance = value);
                break;

            case FadeFBBIKBehavior.IKTarget.RightFoot:
                TweenManager.instance.TweenFloat(rightFootPositionWeight, 0f, inFadeTime, value => rightFootPositionWeight = value);

                TweenManager.instance.TweenFloat(rightFootRotationWeight, 0f, inFadeTime, value => rightFootRotationWeight = value);
                TweenManager.instance.TweenFloat(fullBodyBipedIK.solver.rightFootEffector.maxRaycastDistance, 0f, inFadeTime, value => fullBodyBipedIK.solver.rightFootEffector.maxRaycastDistance = value);
                break;
        }
    }

    #region Properties
    /// <summary>
    /// These LimbIK-backed properties need the matching LimbIK field to be set, or they throw on
    /// access.
    /// </summary>
    public float leftFootPositionWeight
    {
        get { return leftFootLimbIK.solver.IKPositionWeight; }
        set { leftFootLimbIK.solver.IKPositionWeight = value;}
    }

    public float leftFootRotationWeight
    {
        get { return leftFootLimbIK.solver.IKRotationWeight; }
        set { leftFootLimbIK.solver.IKRotationWeight = value;}
    }

    public float rightFootPositionWeight
    {
         get { return rightFootLimbIK.solver.IKPositionWeight; }
        set { rightFootLimbIK.solver.IKPositionWeight = value;}
    }

    public float rightFootRotationWeight
    {
        get { return rightFootLimbIK.solver.IKRotationWeight; }
        set { rightFootLimbIK.solver.IKRotationWeight = value;}
    }

    public float leftHandPositionWeight
    {
        get { return leftHandLimbIK.solver.IKPositionWeight; }
        set { leftHandLimbIK.solver.IKPositionWeight = value;}
    }

    public float leftHandRotationWeight
    {
         get { return leftHandLimbIK.solver.IKRotationWeight; }
        set { leftHandLimbIK.solver.IKRotationWeight = value;}
    }

    public float rightHandPositionWeight
    {
        get { return rightHandLimbIK.solver.IKPositionWeight; }
        set { rightHandLimbIK.solver.IKPositionWeight = value;}
    }

    public float rightHandRotationWeight
    {
         get { return rightHandLimbIK.solver.IKRotationWeight; }
        set { rightHandLimbIK.solver.IKRotationWeight = value;}
    }

    /// <summary>
    /// These go through the FBBIK effectors instead, so they work without any LimbIK assigned.
    /// </summary>
    public float leftFootEffectorPositionWeight
    {
        get { return fullBodyBipedIK.solver.leftFootEffector.positionWeight; }
        set { fullBodyBipedIK.solver.leftFootEffector.positionWeight = value;}
    }

    public float leftFootEffectorRotationWeight
    {
        get { return fullBodyBipedIK.solver.leftFootEffector.rotationWeight; }
        set { fullBodyBipedIK.solver.leftFootEffector.rotationWeight = value;}
    }

    public float rightFootEffectorPositionWeight
    {
        get { return fullBodyBipedIK.solver.rightFootEffector.positionWeight; }
        set { fullBodyBipedIK.solver.rightFootEffector.positionWeight = value;}
    }

    public float rightFootEffectorRotationWeight
    {
        get { return fullBodyBipedIK.solver.rightFootEffector.rotationWeight; }
        set { fullBodyBipedIK.solver.rightFootEffector.rotationWeight = value;}
    }

    public float leftHandEffectorPositionWeight
    {
        get { return fullBodyBipedIK.solver.leftHandEffector.positionWeight; }
        set { fullBodyBipedIK.solver.leftHandEffector.positionWeight = value;}
    }

    public float leftHandEffectorRotationWeight
    {
        get { return fullBodyBipedIK.solver.leftHandEffector.rotationWeight; }
        set { fullBodyBipedIK.solver.leftHandEffector.rotationWeight = value;}
    }

    public float rightHandEffectorPositionWeight
    {
        get { return fullBodyBipedIK.solver.rightHandEffector.positionWeight; }
        set { fullBodyBipedIK.solver.rightHandEffector.positionWeight = value;}
    }

    public float rightHandEffectorRotationWeight
    {
        get { return fullBodyBipedIK.solver.rightHandEffector.rotationWeight; }
        set { fullBodyBipedIK.solver.rightHandEffector.rotationWeight = value;}
    }

    #endregion
}
