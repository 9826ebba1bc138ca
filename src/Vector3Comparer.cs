/*
 * Equality comparer for Vector3 keys that uses Unity's approximate == for equality and Vector3's
 * own GetHashCode for hashing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Vector3Comparer
    : IEqualityComparer<Vector3>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Equals(Vector3 a, Vector3 b)
    {
        return a == b;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetHashCode(Vector3 obj)
    {
        return obj.GetHashCode();
    }
}
