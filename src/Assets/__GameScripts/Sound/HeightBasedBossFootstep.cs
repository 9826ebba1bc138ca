/*
 * Turns the height-crossing footstep that the base class detects into an event for boss footsteps,
 * passing this component to each subscriber. The base Update calls SetupFootstepAction when the
 * foot drops below its threshold. The event fires there only while FootstepsActive is true, so
 * callers can toggle that flag to mute steps without unsubscribing. Footstep containers add a
 * speed range and a material type to the base container data.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeightBasedBossFootstep : HeightBasedFootstep
{
    #region actions
    private Action<HeightBasedBossFootstep> _onFootstep;

    /// <summary>
    /// Custom accessors keep one backing delegate. Add skips a handler already in its invocation
    /// list, so subscribing the same method twice still invokes it once per footstep.
    /// </summary>
    public event Action<HeightBasedBossFootstep> onFootstep
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        add
        {
            // filter out duplicate actions
            if (_onFootstep == null || !_onFootstep.GetInvocationList().Contains(value))
                _onFootstep = (Action<HeightBasedBossFootstep>)Delegate.Combine(_onFootstep, value);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        remove
        {
            // Delegate.Remove returns null once the last handler is gone, and the null check in
            // SetupFootstepAction relies on that.
            _onFootstep = (Action<HeightBasedBossFootstep>)Delegate.Remove(_onFootstep, value);
        }
    }
    #endregion
    public bool checkForDeepSnowOnWalk;
    public Animator animator;
    public string moveParameter;
    public BossFootstepContainer[] footsteps;
    [Tooltip("The current assigned type of footstep")]
    public FootstepMaterialType _currentType;
    public bool _footstepsActive;

    public enum FootstepMaterialType
    {
        StoneWalk = 0,
        SnowWalk = 2
    };

    [Serializable]
    public class BossFootstepContainer : FootstepContainer
    {
        public float minSpeed;
        public float maxSpeed;
        public HeightBasedBossFootstep.FootstepMaterialType type;

    }

    public FootstepMaterialType CurrentType { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _currentType; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _currentType = value; } }
    public bool FootstepsActive { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _footstepsActive; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _footstepsActive = value; } }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void SetupFootstepAction(Collider col)
    {
        if (_footstepsActive)
            if (_onFootstep != null)
                _onFootstep(this);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool CheckForDeepSnow(Vector3 position)
    {
        return false;
    }
}
