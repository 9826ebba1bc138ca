using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Rendering;
using System.Runtime.CompilerServices;

public abstract class TriggeredFootstep : Footstep
{
    [Serializable]
    public class TriggeredFootstepContainer : FootstepContainer
    {
        [Header("Surface Type")]
        public GroundSurfaceType type;
        [Header("Volume")]
        [Range(0,1)]
        public float maxVolume = 1f;
        [Header("Positioning")]
        public bool useFootstepRotation = false;
    }
    public float reTriggerTime;

    public bool _waitForReTrigger;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        _waitForReTrigger = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator WaitToAllowReTrigger()
    {
        _waitForReTrigger = true;
        yield return new WaitForSeconds(reTriggerTime);
        _waitForReTrigger = false;
        yield break;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerEnter(Collider col)
    {
        if (col != null && !_waitForReTrigger && col.transform.root != transform.root)
        {
            StartCoroutine(WaitToAllowReTrigger());
            SetupFootstepAction(col);
        }
    }
}
