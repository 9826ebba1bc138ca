/*
 * The coroutine retries NavMesh.SamplePosition once per frame until it finds a point within
 * inError of the target, then reports true with that point. After MaxWaitTime seconds it reports
 * false with the original position. The Transform extension ignores its transform and forwards the
 * call to the lazily created shared instance.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

namespace TalneRex
{
    // Finds valid places on the nav mesh, waiting over frames (up to a second) while the mesh of a new region comes in.
    public class NavMeshRegistry
    {
        public const float MaxWaitTime = 1f;

        public static NavMeshRegistry _instance;
        public static NavMeshRegistry Instance => _instance ?? (_instance = new NavMeshRegistry());

        public IEnumerator WaitClosestValidDestinationRoutine(Vector3 inPosition, float inError, Action<bool, Vector3> inCallback)
        {
            float waited = 0f;
            NavMeshHit hit;
            while (!NavMesh.SamplePosition(inPosition, out hit, inError, NavMesh.AllAreas))
            {
                if (waited >= MaxWaitTime)
                {
                    inCallback?.Invoke(false, inPosition);
                    yield break;
                }
                // Unscaled time keeps the timeout running even while the time scale is zero.
                waited += Time.unscaledDeltaTime;
                yield return null;
            }
            inCallback?.Invoke(true, hit.position);
        }
    }

    public static class NavMeshRegistryExtensions
    {
        public static IEnumerator WaitClosestValidDestinationRoutine(this Transform inTransform, Vector3 inPosition, float inError, Action<bool, Vector3> inCallback)
        {
            return NavMeshRegistry.Instance.WaitClosestValidDestinationRoutine(inPosition, inError, inCallback);
        }
    }
}
