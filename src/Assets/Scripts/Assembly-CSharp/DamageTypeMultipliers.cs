using UnityEngine;

// Scales a weapon's or trigger's damage for one kind of target.
[System.Serializable]
public class DamageTypeMultipliers
{
    public Actor.Type actorType;
    public float multiplier = 1f;

    public static float Get(DamageTypeMultipliers[] inMultipliers, Actor inTarget)
    {
        if (inMultipliers == null || inTarget == null)
            return 1f;
        foreach (DamageTypeMultipliers m in inMultipliers)
        {
            if (m != null && m.actorType == inTarget.m_Type)
                return m.multiplier;
        }
        return 1f;
    }
}
