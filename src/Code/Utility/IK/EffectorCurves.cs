/*
 * Looks up an EffectorCurve by string ID, returning the first match in array order or null when
 * none matches.
 */
using UnityEngine;

public class EffectorCurves : MonoBehaviour
{
    public EffectorCurve[] m_AllCurves;

    public EffectorCurve FindCurve(string inID)
    {
        for (int i = 0; i < m_AllCurves.Length; ++i)
        {
            if (m_AllCurves[i].m_StringID == inID)
            {
                return m_AllCurves[i];
            }
        }

        return null;
    }
}
