/*
 * Sets a force scale to 1 when the player enters, optionally releasing the player's climb, and
 * sets it back to 0 on disable or, with oneFrameOff, on a later frame. It is marked obsolete with
 * the error flag set, so any code that refers to this type fails to compile.
 */
using System;
using TalneRex;
using UnityEngine;


[Obsolete("No longer use, please use TriggerHitOrGrab", true)]
public class TriggerPush : TriggerOnlyByPlayer
{
    public override void Awake()
    {
        base.Awake();
    }

    public void OnEnable()
    {
        if (this.checkLineOfSight)
        {
            Debug.LogErrorFormat("TriggerPush checkLineOfSight is not supported!", new object[0]);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        this.m_forceScale = 0f;
    }

    public override void EnterTriggerAction()
    {
        this.Active(1f);
        if (this.oneFrameOff)
        {
            // The entry frame is stored so that Update drops the scale on the first Update of a
            // later frame; every Update after that calls Active(0) again.
            this._activateFrame = Time.frameCount;
        }
    }

    public override void ExitTriggerAction()
    {
    }

    public override void Update()
    {
        base.Update();
        if (this.oneFrameOff && Time.frameCount > this._activateFrame)
        {
            this.Active(0f);
        }
    }

    public void Active(float inScale)
    {
        // Climb release runs on every call, so with forceReleaseClimb it also happens when
        // Active(0) turns the scale off.
        if (this.forceReleaseClimb && this.Player.InClimb)
        {
            this.Player.ExitClimb(null);
        }
        this.m_forceScale = inScale;
    }

    [Tooltip("Do we want to automatic turn off after one frame")]
    public bool oneFrameOff;

    [Tooltip("Force Player to release climb")]
    public bool forceReleaseClimb;

    [Tooltip("Minimum force")]
    public float m_MinForce;

    [Tooltip("Maximum force")]
    public float m_MaxForce;

    [Tooltip("When the distance is less than this, you will receive the max force. Becausee close to the center the trigger")]
    public float m_MinDistance;

    [Tooltip("The farthest distance to receive the force")]
    public float m_MaxDistance;

    [Tooltip("How much damage to the player when it got push")]
    public float damageAmount;

    public int _activateFrame;

    public float m_forceScale;
}
