/*
 * Drives an Animator's locomotion float parameters from two movement axes and a turn angle, each
 * eased by the Animator's damped SetFloat. Either stop flag forces both axes to zero. Each stop
 * toggle sets its flag and changes the shared speed damp time. Reset computes the parameter
 * hashes, so it must run before Setup or every write goes to hash 0.
 */
using UnityEngine;

public class AnimatorSetup
{
    public float m_SpeedDampTime;
    public float m_AngularSpeedDampTime;
    public float m_AngleResponseTime;
    public Animator m_anim;
    public int m_axisXHash;               
    public int m_axisYHash;               
    public int m_angularHash;               

    public bool m_stopAllMovement;
    public bool m_stopAllMovementSlow;

    public void Setup(float axisX, float axisY, float angle, bool adjustWithTimescale)
    {
        // With adjustWithTimescale, damp times scale with Time.timeScale, e.g. a damp of 0.1 at
        // timeScale 0.5 becomes 0.05.
        float dampTime = adjustWithTimescale ? m_SpeedDampTime * Time.timeScale : m_SpeedDampTime;
        float angularTime = adjustWithTimescale ? m_AngularSpeedDampTime * Time.timeScale : m_AngularSpeedDampTime;
        m_anim.SetFloat(m_angularHash, angle, angularTime, Time.deltaTime);

        // The angle was written above, so turning still reaches the Animator while movement is
        // stopped.
        axisX = (m_stopAllMovement || m_stopAllMovementSlow) ? 0 : axisX;
        axisY = (m_stopAllMovement || m_stopAllMovementSlow) ? 0 : axisY;

        m_anim.SetFloat(m_axisXHash, axisX, dampTime, Time.deltaTime);
        m_anim.SetFloat(m_axisYHash, axisY, dampTime, Time.deltaTime);
    }

    public void StopAllMovementToggleFast(bool toggle)
    {
        m_stopAllMovement = toggle;
        m_SpeedDampTime = toggle ? 0.02f : 0.1f;
    }

    /// <summary>
    /// Both toggles write the same damp time, so the last call wins: switching one off restores 0.1
    /// even while the other is still on.
    /// </summary>
    public void StopAllMovementToggleSlow(bool toggle)
    {
        m_stopAllMovementSlow = toggle;
        m_SpeedDampTime = toggle ? 0.2f : 0.1f;
    }

    public void Reset()
    {
        m_axisXHash = Animator.StringToHash("Right");
        m_axisYHash = Animator.StringToHash("Forward");
        m_angularHash = Animator.StringToHash("AngularSpeed");

        m_stopAllMovement = false;
        m_stopAllMovementSlow = false;
    }
}
