/*
 * Finds where on a spline an animation clip's root motion would stop. The travel distance is the
 * clip length times rootMotionSpeedScale, and the TF of the first timestamp past that distance is
 * written to the blackboard float named bvFloatStopPointTF. Returns false when nothing was
 * written.
 */
using UnityEngine;
using NodeCanvas.Framework;
using System;
using System.Runtime.CompilerServices;
using UnityEngine.Serialization;

[Serializable]
public class SplineStopPoint
{
    [Tooltip("The animation we want to play")] public AnimationClip clip;
    [Tooltip("We use the root motion average speed multiple this value to get the total distance on the spline")]
    public float rootMotionSpeedScale;

    public CurvySpline spline;
    public string splineSceneReference;
    [Tooltip("The target Behavior Tree float Variable we want to set for spline TF value of stop point.")]
    [FormerlySerializedAs("btStopPointTF")]
    public string bvFloatStopPointTF;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Process(Blackboard inBB)
    {
        if (spline == null)
        {
            // Resolved by scene reference name only when no spline is assigned.
            spline = GameObjectSceneReferences.GetGameObjectRef(splineSceneReference).GetComponent<CurvySpline>();
        }

        if (spline.Length > 0)
        {
            float[] timeStampsDistances = spline.TimeStampsDistances;
            float[] timeStampsTFS = spline.TimeStampsTFs;
            float completeClipTime = clip.length;
            // For example, a 2 second clip with scale 1.5 gives 3 units, so the first timestamp
            // beyond 3 supplies the TF.
            float totalDistance = completeClipTime * rootMotionSpeedScale;

            float currentDistance = 0f;
            for (int num = 0; num != timeStampsDistances.Length; num++)
            {
                if (timeStampsDistances[num] > totalDistance)
                {
                    inBB.SetValue<float>(bvFloatStopPointTF, timeStampsTFS[num]);
                    return true;
                }
                var diff = timeStampsDistances[num] - currentDistance;
                // Timestamps less than 0.05 beyond the last accepted one are skipped; when the
                // distance is never exceeded, a final timestamp that is not skipped supplies the
                // end TF.
                if (diff < 0.05f)
                {
                    continue;
                }
                currentDistance = timeStampsDistances[num];
                if (num >= timeStampsDistances.Length - 1)
                {
                    inBB.SetValue<float>(bvFloatStopPointTF, timeStampsTFS[num]);
                    return true;
                }
            }
        }

        return false;
    }
}
