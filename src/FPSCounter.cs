/*
 * Shows frame rate and frame time on a UI Text, refreshed about every m_updateInterval seconds of
 * real time. It disables itself outside debug builds.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    public Text m_FPSLabel;
    public float m_updateInterval = 0.5F; // How often should the number update

    public float m_lastInterval; // Last interval end time
    public int m_frame = 0; // Frames over current interval

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        if (Debug.isDebugBuild == false)
            this.enabled = false;

        m_lastInterval = Time.realtimeSinceStartup;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        m_frame++;
        var timeNow = Time.realtimeSinceStartup;
        if (timeNow > m_lastInterval + m_updateInterval)
        {
            // The rate is frames divided by elapsed real time: 30 frames in 0.5 s gives 60.00 FPS,
            // and 1000 / 60 shows as 17 ms after rounding to no decimals.
            m_FPSLabel.text = string.Format(
                "FPS: {0:f2}, ms: {1:f0}", m_frame / (timeNow - m_lastInterval),
                1000.0f / (m_frame / (timeNow - m_lastInterval)));
            m_frame = 0;
            m_lastInterval = timeNow;
        }
    }
}
