using System.Runtime.CompilerServices;
using Unity.Jobs;
using Unity.Collections;
using UnityEngine;

namespace TalneRex.Utility
{
    public struct FireLoopJob : IJobParallelFor
    {
        public const int OnFireCapacity = 64;
        public const int ReceiverCapacity = 256;

        [ReadOnly][NativeDisableParallelForRestriction] public NativeList<int> onFireIDs;
        [ReadOnly][NativeDisableParallelForRestriction] public NativeList<Bounds> warmBounds;
        [ReadOnly][NativeDisableParallelForRestriction] public NativeList<bool> fastMovingObjects;
        [ReadOnly][NativeDisableParallelForRestriction] public NativeList<Vector3> prevLightBoundsCenters;
        [ReadOnly][NativeDisableParallelForRestriction] public NativeList<Bounds> lightBounds;
        [ReadOnly][NativeDisableParallelForRestriction] public NativeList<Bounds> damageBounds;
        [ReadOnly][NativeDisableParallelForRestriction] public NativeList<int> receiveIDs;
        [ReadOnly][NativeDisableParallelForRestriction] public NativeList<Bounds> receiveBounds;

        [WriteOnly] public NativeArray<bool> warmResults;
        [WriteOnly] public NativeArray<bool> lightResults;
        [WriteOnly] public NativeArray<bool> damageResults;

        #region Set/Get

        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute(int i) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisposeNativeLists() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearNativeLists() { }
        #endregion
    }

}
