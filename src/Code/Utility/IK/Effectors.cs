/*
 * Poses a FullBodyBipedIK rig through EffectorActions for both hands, both feet and the body.
 * Awake creates a shared "Cache Form" transform and a body effector transform. It then initialises
 * each action with its solver effector and a child of the parent MotionController, running this
 * setup between Tuning.StoreTransform and Tuning.RestoreTransform on that controller. Each
 * LateUpdate moves the limbs that have a target and then invokes onPostUpdate subscribers. A pool
 * of temporary TargetDetail objects is lent out and taken back, and the arm bend-goal weights are
 * tweened.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using InControl;
using TalneRex.Utility;
using Random = UnityEngine.Random;
using RootMotion.FinalIK;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Profiling;
using Debug = UnityEngine.Debug;
using Math=System.Math;

public class Effectors : MonoBehaviour
{
    public bool                             anyDebugBreak;
    public EffectorAction m_LeftHand;
    [Tooltip ("Use this for lerping FullBodyBipedIK left arm Chain BendGoalWeight")]
    public AutoTweenFloat                   leftArmBendGoalTween;
    public EffectorAction m_RightHand;
    [Tooltip ("Use this for lerping FullBodyBipedIK right arm Chain BendGoalWeight")]
    public AutoTweenFloat                   rightArmBendGoalTween;
    public EffectorAction m_LeftFoot;
    public EffectorAction m_RightFoot;
    public EffectorAction m_Body;
    [Tooltip ("A special Action, specific for the transform")]
    public EffectorAction m_Transform;

    /// <summary>
    /// Backing delegate for onPostUpdate, invoked only through UpdateIK.
    /// </summary>
    private Action _onPostUpdate;
    public Transform                        _cacheForm;
    public FullBodyBipedIK                  m_fullBodyIK;

    /// <summary>
    /// Increments each time the pool is empty, so every created temporary detail gets a distinct
    /// name.
    /// </summary>
    public int                              _tempNameCount;
    /// <summary>
    /// Free temporary details, lent from the end of the list.
    /// </summary>
    public List<EffectorAction.TargetDetail>          _tempTargetDetails;

    public event Action onPostUpdate {
        add
        {
            _onPostUpdate += value;
        }
        remove
        {
            _onPostUpdate -= value;
        }
    }

    public Transform CacheForm
    {
        get { return _cacheForm; }
    }

    public FullBodyBipedIK FullBodyIK
    {
        get { return m_fullBodyIK; }
    }

    public void Awake ()
    {
        _tempTargetDetails = new List<EffectorAction.TargetDetail>();

        // Cache Form hangs under the IK object's grandparent and is passed to every action's Init.
        _cacheForm = new GameObject("Cache Form").transform;
        _cacheForm.SetParent(m_fullBodyIK.transform.parent.parent);

        // A MotionController must exist above Cache Form, because its transform is used
        // immediately.
        MotionController controller = _cacheForm.GetComponentInParent<MotionController>();

        Tuning.StoreTransform(controller.transform);

        // Each limb pairs its solver effector with a child of the controller, looked up by name
        // directly under it.
        m_LeftHand.Init(this, m_fullBodyIK.solver.leftHandEffector, controller.transform.Find("EffectorLeftHand"), _cacheForm);

        m_RightHand.Init(this, m_fullBodyIK.solver.rightHandEffector, controller.transform.Find("EffectorRightHand"), _cacheForm);
        
        m_LeftFoot.Init(this, m_fullBodyIK.solver.leftFootEffector, controller.transform.Find("EffectorLeftFoot"), _cacheForm);
        
        m_RightFoot.Init(this, m_fullBodyIK.solver.rightFootEffector, controller.transform.Find("EffectorRightFoot"), _cacheForm);

        // The body has no solver effector, so null is passed and its transform is created at the
        // controller's origin.
        Transform bodyTransform = new GameObject("EffectorBody").transform;
        
        bodyTransform.SetParent(controller.transform);
        bodyTransform.localPosition = Vector3.zero;

        m_Body.Init(this, null, bodyTransform, _cacheForm);

        m_fullBodyIK.transform.parent.RotateAround(_cacheForm.position, m_fullBodyIK.transform.up, 0);

        Tuning.RestoreTransform(controller.transform);
    }

    public void OnDestroy()
    {
        m_LeftHand.Destroy();
        m_RightHand.Destroy();
        m_LeftFoot.Destroy();
        m_RightFoot.Destroy();
        m_Body.Destroy();
    }

    // After the animation, the limbs that have a target are moved along their curves, then the IK listeners run.
    public void LateUpdate()
    {
        // Only the four limbs are advanced here, and only when they currently have a target.
        foreach (EffectorAction limb in new[] { m_LeftHand, m_RightHand, m_LeftFoot, m_RightFoot })
        {
            if (limb != null && limb.HasTarget)
                limb.Update();
        }
        // Listeners run after the limb updates in the same frame.
        UpdateIK();
    }

    // Fires the animator trigger of that name on the animator these effectors pose.
    public void TriggerAnimationEffectors(string inTrigger)
    {
        // The animator is searched from this object upward, and null or empty trigger names are
        // ignored.
        Animator animator = GetComponentInParent<Animator>();
        if (animator != null && !string.IsNullOrEmpty(inTrigger))
            animator.SetTrigger(inTrigger);
    }

    public void UpdateIK()
    {
        if (_onPostUpdate != null)
        {
            _onPostUpdate();
        }
    }

    /// <summary>
    /// Only the four limbs are reset; the body and transform actions keep their state.
    /// </summary>
    public void Reset(bool inLerpWeight = true, bool inChangeTransformEffectorParent = true)
    {
        m_LeftHand.Reset(inLerpWeight, inChangeTransformEffectorParent);
        m_RightHand.Reset(inLerpWeight, inChangeTransformEffectorParent);
        m_LeftFoot.Reset(inLerpWeight, inChangeTransformEffectorParent);
        m_RightFoot.Reset(inLerpWeight, inChangeTransformEffectorParent);
    }

    public void LeftArmBendGoalToStart()
    {
        // The Start methods ease the weight to 0 over 0.1, and the End methods ease it to 1 over
        // 0.22.
        leftArmBendGoalTween.AutoLerpTo(0f, 0.1f);
    }

    public void LeftArmBendGoalToEnd()
    {
        leftArmBendGoalTween.AutoLerpTo(1f, 0.22f);
    }
    
    public void RightArmBendGoalToStart()
    {
        rightArmBendGoalTween.AutoLerpTo(0f, 0.1f);
    }

    public void RightArmBendGoalToEnd()
    {
        rightArmBendGoalTween.AutoLerpTo(1f, 0.22f);
    }

    public EffectorAction.TargetDetail RequestTempTargetDetail()
    {
        // An empty pool creates a new detail, e.g. "TempEffector0", then "TempEffector1", each set
        // to the body start's attach target.
        if (_tempTargetDetails.Count < 1)
        {
            EffectorAction.TargetDetail outAddDetail = new EffectorAction.TargetDetail();
            outAddDetail.Init("TempEffector" + _tempNameCount++, m_Body.Start.attachPoint.target);
            _tempTargetDetails.Add(outAddDetail);
        }
        
        EffectorAction.TargetDetail result = _tempTargetDetails[_tempTargetDetails.Count - 1];
        _tempTargetDetails.RemoveAt(_tempTargetDetails.Count - 1);
        return result;
    }

    public void ReturnTempTargetDetail(EffectorAction.TargetDetail inDone)
    {
        // A detail already in the pool is ignored, so it cannot be lent out twice.
        if (_tempTargetDetails.Contains(inDone))
        {
            return;
        }

        // Start and Next details belong to their actions and are never pooled.
        if (inDone == m_LeftHand.Start
            || inDone == m_RightHand.Start
            || inDone == m_LeftFoot.Start
            || inDone == m_RightFoot.Start
            || inDone == m_Body.Start
            || inDone == m_LeftHand.Next
            || inDone == m_RightHand.Next
            || inDone == m_LeftFoot.Next
            || inDone == m_RightFoot.Next
            || inDone == m_Body.Next)
        {
            return;
        }
        
        _tempTargetDetails.Add(inDone);
        // A returned detail is reset to the body start's attach target, so the next borrower gets
        // it in a known state.
        inDone.Reset(m_Body.Start.attachPoint.target);
    }
}
