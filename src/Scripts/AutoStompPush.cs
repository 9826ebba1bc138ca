/*
 * Tracks how far the player falls and, on landing, turns that drop into a 0 to 1 force scale that
 * fires the referenced TriggerPush. Update drives this every frame: while the player is airborne
 * it records the highest y reached, and on the first grounded frame it measures the drop against
 * m_MinHeight and m_MaxHeight. Separately, Unity trigger enter and exit events are counted per
 * collider in _hitInfos and forwarded with the transform of the object looked up by name in Start.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TalneRex;
using TPCamera;
using UnityEngine;

[Obsolete("No longer use", true)]
public class AutoStompPush : TriggerParent
{
    public TriggerPush m_TriggerPush;

    [Tooltip("The minimum height to trigger the stomp push")]
    public float m_MinHeight;

    [Tooltip("If the height is over this, it will still clamp the force scale to 1.0")]
    public float m_MaxHeight;

    [Tooltip("Trigger a camera controller on stomp push, e.g. Screen Shake")]
    public ThirdPersonCameraController camController;
    
    #region Variables
    public Transform m_CacheForm;
    [Tooltip("Name of the object whose transform the hits are counted against")]
    public string _seekTransform;
    public GameObject _toTransform;
    
    public List<HitInfo> _hitInfos;
    public int _triggerCount;
    public float m_highest;
    public bool m_onGround;
    #endregion
    
    #region Awake and simualted parent
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Linear search by collider reference; returns null when the collider has no record yet.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public HitInfo FindHitInfo(Collider inCollider)
    {
        for (int i = 0; i < _hitInfos.Count; i++)
        {
            if (_hitInfos[i].collider == inCollider)
                return _hitInfos[i];
        }

        return null;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    public void Start()
    {
        // OnTriggerEnter and OnTriggerExit read this object's transform, so they rely on this
        // lookup having run first.
        _toTransform = WorldGlobal.FindGlobal(_seekTransform, true);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    public void OnTriggerEnter(Collider other)
    {
        TriggerEnter(other, _toTransform.transform);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerExit(Collider other)
    {
        TriggerExit(other, _toTransform.transform);
    }
    #endregion
    
    #region Trigger events
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    public override void TriggerEnter(Collider other, Transform trigger)
    {
        HitInfo hitInfo = FindHitInfo(other);
        if (hitInfo == null)
        {
            hitInfo = new HitInfo(other, trigger);
            _hitInfos.Add(hitInfo);
        }

        // Counts overlapping enters per collider, and only the first one (count reaching 1) calls
        // EnterTriggerAction. _triggerCount mirrors the count of the collider handled last, not a
        // total over all colliders.
        hitInfo.triggerCount++;
        _triggerCount = hitInfo.triggerCount;

        if (_triggerCount == 1)
        {
            if (hitInfo != null && hitInfo.owner.Equals(null) == false)
            {
                EnterTriggerAction(other, trigger);
            }
        }
    }
    
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    public override void TriggerExit(Collider other, Transform trigger)
    {
        HitInfo hitInfo = FindHitInfo(other);
        if (hitInfo == null)
        {
            return;
        }

        // An exit for a collider without a record is ignored above. When the count drops back to 0
        // the record is removed, so a later enter starts a new one.
        hitInfo.triggerCount--;
        _triggerCount = hitInfo.triggerCount;

        if (_triggerCount == 0)
        {
            _hitInfos.Remove(hitInfo);
        }
    }
    
    #endregion
    
    #region Reaction
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    public void StompPush(float forceScale)
    {
        //Camera effects
        if(camController)
            ThirdPersonCamera.ApplyController(camController);

        Player.Instance.dragonFoot.health.SetLevel(0);

        // The particles are destroyed before the list is cleared, so the list keeps no references
        // to destroyed objects.
        for (int i = 0; i < Player.Instance.dragonFoot.spawnedParticles.Count; i++)
            Destroy(Player.Instance.dragonFoot.spawnedParticles[i]);
        
        Player.Instance.dragonFoot.spawnedParticles.Clear();

        // Update sets m_forceScale to 1 every frame, so the value passed here is effectively
        // forceScale itself.
        m_TriggerPush.Active(forceScale * m_TriggerPush.m_forceScale);
    }
    #endregion
    
    #region Update to find position
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    public void EnterTriggerAction(Collider other, Transform trigger)
    {
    }

    
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    public void ExitTriggerAction()
    {
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    public void Update()
    {
        m_TriggerPush.m_forceScale = 1;

        if (!Player.Instance.isGrounded)
        {
            if (m_highest < Player.Instance.transform.position.y)
                m_highest = Player.Instance.transform.position.y;

            m_onGround = false;
        }
        else
        {
            // This is true only on the first grounded frame after being airborne, so each landing
            // triggers at most one stomp check.
            if (!m_onGround)
            {
                {                    
                    // Example: with min 2 and max 6, falling from 10 to 3 gives 7, then 5 after
                    // subtracting, clamped to 4, ratio 1. A drop of 4 gives ratio 2/4 = 0.5.
                    float height = m_highest - Player.Instance.transform.position.y;
                    
                    if (height >= m_MinHeight)
                    {
                        height -= m_MinHeight;

                        float clampScale = m_MaxHeight - m_MinHeight;
                        float clampedHeight = Mathf.Clamp(height, 0, clampScale);
                        float ratio = clampedHeight / clampScale;
                        StompPush(ratio);
                    }
                }
            }

            // The peak is reset to the current y on every grounded frame, so the next fall is
            // measured from the takeoff height.
            m_highest = Player.Instance.transform.position.y;
            m_onGround = true;
        }
    }
    #endregion
}
