using System.Runtime.CompilerServices;
using UnityEngine;
using Random = UnityEngine.Random;

public static class ExtensionMethods
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Transform FindDeepChild(this Transform inParent, string inName)
    {
        var result = inParent.Find(inName);
        if (result != null)
            return result;

        foreach (Transform child in inParent)
        {
            result = child.FindDeepChild(inName);
            if (result != null)
                return result;
        }
        return null;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool HasDeepChild(this Transform inParent, Transform inTarget)
    {
        if (inParent == inTarget)
            return true;
        
        foreach (Transform child in inParent)
        {
            if (child == inTarget)
                return true;
            
            if (child.HasDeepChild(inTarget))
                return true;
        }
        return false;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float GetClampedStateTime(this AnimatorStateInfo inInfo)
    {
        var norTime = inInfo.normalizedTime;
        if (norTime < 0)
            return 0;
        if (norTime > 1)
            return inInfo.length;

        return norTime * inInfo.length;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Intersects(this Bounds inBounds, Vector3 inSphereCenter, float inSphereRadius) 
    {
        return Vector3.SqrMagnitude(inBounds.ClosestPoint(inSphereCenter) - inSphereCenter) <= inSphereRadius * inSphereRadius;
    }
}
