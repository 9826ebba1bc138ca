/*
 * Detects footsteps from the vertical motion of this transform. A step is reported once when
 * height falls below heightThreshold.x, and the detector rearms only after height rises above
 * heightThreshold.y. Height is measured either in world space or relative to the Y position
 * captured in Awake, and subclasses receive each step through SetupFootstepAction.
 */
using UnityEngine;

public abstract class HeightBasedFootstep : Footstep
{
    [Tooltip("x = the first frame the Y position is below this a footstep happens, z = when the footstep Y position is above this the footstep is reset.")]
    public Vector2 heightThreshold;
    [Tooltip("If its based on height, use this to set height in world height. Otherwise height is relative to the starting position")]
    public bool useWorldHeight;
    public bool _heightFootstepHappened;
    public float _startHeight;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // In world mode _startHeight is 0, so the rearm test that subtracts it compares raw world
        // Y.
        if (!useWorldHeight)
            _startHeight = transform.position.y;
        else
            _startHeight = 0;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        // Clearing the latch lets the first drop below the threshold after re-enabling count as a
        // step.
        _heightFootstepHappened = false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (useWorldHeight)
        {
            if (!_heightFootstepHappened && transform.position.y < heightThreshold.x)
            {
                SetupFootstepAction(null);
                _heightFootstepHappened = true;
            }
            else if (_heightFootstepHappened && transform.position.y - _startHeight > heightThreshold.y)
                _heightFootstepHappened = false;
        }
        else
        {
            float curRelativeHeight = (transform.position.y - _startHeight);
            // Example: thresholds (0.1, 0.3) and start Y 2.0. At Y 2.05 the relative height 0.05
            // triggers one step. Later frames at 0.2 do nothing, and only after the height passes
            // 0.3 can the next drop fire again.
            if (!_heightFootstepHappened && curRelativeHeight < heightThreshold.x)
            {
                SetupFootstepAction(null);
                _heightFootstepHappened = true;
            }
            else if (_heightFootstepHappened && curRelativeHeight > heightThreshold.y)
                _heightFootstepHappened = false;
        }
    }
}
