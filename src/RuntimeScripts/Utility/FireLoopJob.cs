/*
 * Tests each receiver that is not burning against the warm, light and damage zones of every
 * burning one, then applies the outcome to those receivers. Start copies the current fires and
 * receivers into persistent native lists and allocates three result arrays with one slot per
 * receiver. Process runs Execute once per receiver on the calling thread. End reads the results
 * back through the stored indices and frees the result arrays. The calls must come in the order
 * Start, Process, End, since only Start creates the arrays that End reads and frees.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TalneRex.Manager;
using TalneRex.Objects;
using Unity.Jobs;
using Unity.Collections;
using UnityEngine;

namespace TalneRex.Utility
{
    public struct FireLoopJob : IJobParallelFor
    {
        /// <summary>
        /// These are only initial capacities: NativeList grows when more fires or receivers are
        /// added.
        /// </summary>
        public const int OnFireCapacity = 64;
        public const int ReceiverCapacity = 256;

        /// <summary>
        /// NativeDisableParallelForRestriction lets every Execute index read any fire entry, not
        /// just its own index.
        /// </summary>
        [ReadOnly][NativeDisableParallelForRestriction] public NativeList<int> onFireIDs;
        [ReadOnly][NativeDisableParallelForRestriction] public NativeList<Bounds> warmBounds;
        [ReadOnly][NativeDisableParallelForRestriction] public NativeList<bool> fastMovingObjects;
        [ReadOnly][NativeDisableParallelForRestriction] public NativeList<Vector3> prevLightBoundsCenters;
        [ReadOnly][NativeDisableParallelForRestriction] public NativeList<Bounds> lightBounds;
        [ReadOnly][NativeDisableParallelForRestriction] public NativeList<Bounds> damageBounds;
        [ReadOnly][NativeDisableParallelForRestriction] public NativeList<int> receiveIDs;
        [ReadOnly][NativeDisableParallelForRestriction] public NativeList<Bounds> receiveBounds;

        /// <summary>
        /// Each result array is indexed like receiveIDs and receiveBounds, and Execute(i) writes
        /// only slot i.
        /// </summary>
        [WriteOnly] public NativeArray<bool> warmResults;
        [WriteOnly] public NativeArray<bool> lightResults;
        [WriteOnly] public NativeArray<bool> damageResults;

        /// <summary>
        /// Holds the caller's list itself, not a copy, and onFireIDs stores positions in it.
        /// </summary>
        public List<FireSystemReceiver> _fires;
        public List<FireSystemReceiver> _receivers;

        #region Set/Get

        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute(int i)
        {
            // A receiver is flagged for an effect if it overlaps that zone of at least one fire.
            // For example, overlapping fire 0's warm box and fire 2's damage box sets warm and
            // damage but not light.
            Bounds receive = receiveBounds[i];
            bool warm = false, light = false, damage = false;
            for (int f = 0; f < onFireIDs.Length; f++)
            {
                // Index f works for all three bound lists because Start appends to them together,
                // one entry per kept fire.
                warm |= warmBounds[f].Intersects(receive);
                light |= lightBounds[f].Intersects(receive);
                damage |= damageBounds[f].Intersects(receive);
            }
            warmResults[i] = warm;
            lightResults[i] = light;
            damageResults[i] = damage;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisposeNativeLists()
        {
            // Frees only the persistent lists. The result arrays are freed by End.
            onFireIDs.Dispose(); warmBounds.Dispose(); fastMovingObjects.Dispose(); prevLightBoundsCenters.Dispose();
            lightBounds.Dispose(); damageBounds.Dispose(); receiveIDs.Dispose(); receiveBounds.Dispose();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearNativeLists()
        {
            // On first use the lists are not yet created, so they are allocated here. Later calls
            // only clear them and keep their memory.
            if (!onFireIDs.IsCreated)
            {
                onFireIDs = new NativeList<int>(OnFireCapacity, Allocator.Persistent);
                warmBounds = new NativeList<Bounds>(OnFireCapacity, Allocator.Persistent);
                fastMovingObjects = new NativeList<bool>(OnFireCapacity, Allocator.Persistent);
                prevLightBoundsCenters = new NativeList<Vector3>(OnFireCapacity, Allocator.Persistent);
                lightBounds = new NativeList<Bounds>(OnFireCapacity, Allocator.Persistent);
                damageBounds = new NativeList<Bounds>(OnFireCapacity, Allocator.Persistent);
                receiveIDs = new NativeList<int>(ReceiverCapacity, Allocator.Persistent);
                receiveBounds = new NativeList<Bounds>(ReceiverCapacity, Allocator.Persistent);
            }
            onFireIDs.Clear(); warmBounds.Clear(); fastMovingObjects.Clear(); prevLightBoundsCenters.Clear();
            lightBounds.Clear(); damageBounds.Clear(); receiveIDs.Clear(); receiveBounds.Clear();
        }

        // Takes this frame's fires and the receivers not burning: a fire warms, lights and damages within its grown bounds.
        public void Start(MonoBehaviour inOwner, List<FireSystemReceiver> inOnFire, int inReceiverCount, Bounds inActiveBounds)
        {
            // Start must run on the same instance that Process and End use, because this struct
            // assigns its fields in place.
            ClearNativeLists();
            _fires = inOnFire;
            // A copy: a receiver going away before End would shift the live list under the places kept.
            _receivers = new List<FireSystemReceiver>(((FireSystemManager)inOwner)._activeFireSystemForJobs);
            for (int i = 0; i < _fires.Count; i++)
            {
                FireSystemReceiver fire = _fires[i];
                if (fire == null || !fire.enabled || !fire._onFire)
                    continue;
                // The centre is moved into world space, but the local size is used unchanged, so
                // the object's scale and rotation do not change the box.
                Bounds world = new Bounds(fire.transform.TransformPoint(fire.receiveBounds.center), fire.receiveBounds.size);
                // Stores the index into _fires rather than the object itself, because skipped
                // fires leave gaps in that list.
                onFireIDs.Add(i);
                warmBounds.Add(FireSystemReceiver.RescaleBounds(world, fire.warmGirthFireAdd, fire.warmHeightFireAdd, 1f));
                lightBounds.Add(FireSystemReceiver.RescaleBounds(world, fire.lightGirthFireAdd, fire.lightHeightFireAdd, 1f));
                damageBounds.Add(FireSystemReceiver.RescaleBounds(world, fire.damageGirthFireAdd, fire.damageHeightFireAdd, 1f));
                fastMovingObjects.Add(fire.fastMovingObject);
                prevLightBoundsCenters.Add(fire.PrevLightBoundsCenter);
            }
            for (int i = 0; i < _receivers.Count; i++)
            {
                FireSystemReceiver receiver = _receivers[i];
                // Receivers that are already burning are skipped, so a fire is never tested
                // against itself.
                if (receiver == null || !receiver.enabled || receiver._onFire)
                    continue;
                receiveIDs.Add(i);
                receiveBounds.Add(new Bounds(receiver.transform.TransformPoint(receiver.receiveBounds.center), receiver.receiveBounds.size));
            }
            // TempJob memory is meant to be short-lived, so End should follow soon after Start to
            // free these arrays.
            warmResults = new NativeArray<bool>(receiveIDs.Length, Allocator.TempJob);
            lightResults = new NativeArray<bool>(receiveIDs.Length, Allocator.TempJob);
            damageResults = new NativeArray<bool>(receiveIDs.Length, Allocator.TempJob);
        }

        public void Process(Action<JobHandle> inScheduled)
        {
            // Runs every index one after another on this thread, so no job is actually scheduled.
            for (int i = 0; i < receiveIDs.Length; i++)
                Execute(i);
            // The callback gets a default handle, which counts as already complete.
            inScheduled(default(JobHandle));
        }

        // Hands the results to the receivers: warmth, fire catching once a receiver has been in the flames for its resistance time,
        // and an actor's damage from the fire, taken every damage interval.
        public void End()
        {
            float deltaTime = Time.deltaTime;
            for (int i = 0; i < receiveIDs.Length; i++)
            {
                // receiveIDs[i] maps result slot i back to its position in the copied receiver
                // list.
                FireSystemReceiver receiver = _receivers[receiveIDs[i]];
                // Unity's overloaded null check also catches a receiver destroyed after Start.
                if (receiver == null)
                    continue;
                if (warmResults[i])
                    receiver.InWarmArea(deltaTime, receiver.otherOnFireWarmIntensity);
                if (lightResults[i] && receiver.canLightOnFire)
                {
                    if (receiver.VerifyActor())
                        receiver.InActorLightOnFireArea(deltaTime);
                    else
                        receiver.InItemLightOnFireArea(deltaTime);
                    // Resistance time counts down only while the receiver stays inside the light
                    // zone, and SetOnFire runs once it reaches zero.
                    receiver._fireResistanceCurrentTime -= deltaTime;
                    if (receiver._fireResistanceCurrentTime <= 0f)
                        receiver.SetOnFire();
                }
                if (damageResults[i] && receiver.VerifyActor())
                {
                    receiver._damageIntervalCurTime += deltaTime;
                    if (receiver._damageIntervalCurTime >= receiver.damageIntervalTime)
                    {
                        // Subtracting the interval, instead of zeroing the timer, keeps the
                        // leftover time. With a 0.5 interval and 0.2 frames the timer goes 0.2,
                        // 0.4, 0.6, then damage is dealt and 0.1 carries over. Only one hit lands
                        // per frame, even after a long frame.
                        receiver._damageIntervalCurTime -= receiver.damageIntervalTime;
                        // Damage per hit is intensity times interval, so intensity 10 with a 0.5
                        // interval takes 5 health per hit.
                        receiver._actor.AffectHealth(-receiver.thisOnDamageIntensity * receiver.damageIntervalTime, receiver.transform.position, receiver.transform.eulerAngles);
                    }
                }
            }
            warmResults.Dispose(); lightResults.Dispose(); damageResults.Dispose();
        }
        #endregion
    }

}
