/*
 * Plain struct describing one collider: enable flag, shape type, two centers, bound and radius;
 * DynamicBoneJob reads these from a read-only NativeArray.
 */
using System.Runtime.CompilerServices;
using Unity.Collections;
using UnityEngine;

namespace TalneRex.Utility
{
    public struct DynamicBoneColliderData
    {
        public bool enable;
        public DynamicBoneColliderBase.Type type;
        public Vector3 center1;
        public Vector3 center2;
        public DynamicBoneColliderBase.Bound bound;
        public float radius;

        #region Set/Get

        #endregion
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Collider(ref Vector3 particlePosition, float particleRadius) { return default; }
        #endregion
    }
}
