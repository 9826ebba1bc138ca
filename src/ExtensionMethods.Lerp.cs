/*
 * Lets a float lerp with a double t, narrowed to float for Mathf.Lerp.
 */
using UnityEngine;

public static partial class ExtensionMethods
{
    public static float Lerp(this float inFrom, float inTo, double inT) => Mathf.Lerp(inFrom, inTo, (float)inT);
}
