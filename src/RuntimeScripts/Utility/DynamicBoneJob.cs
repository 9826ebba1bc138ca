/*
 * Job struct that carries a bone particle simulation's values and bulk data into the Unity job
 * system. The scalar fields hold values for the whole run: time, loop count, weight, gravity,
 * force, scale and object movement. The NativeArrays hold the bulk data, with parentIndex giving
 * each entry's parent.
 */
using System.Runtime.CompilerServices;
using Unity.Jobs;
using Unity.Collections;
using UnityEngine;

namespace TalneRex.Utility
{
	public struct DynamicBoneJob : IJob
	{
		public float timeVar;
		public int loop;
		public float weight;
		public Vector3 gravity;
		public Vector3 gravityNormalized;
		public Vector3 rootLocalGravity;
		public Vector3 force;
		public float objectScale;
		public Vector3 objectMove;

		/// <summary>
		/// [ReadOnly] tells the job safety system this job only reads the array, so other jobs may
		/// read it at the same time and a write here raises an error when safety checks are on.
		/// </summary>
		[ReadOnly] public NativeArray<int> parentIndex;
		[ReadOnly] public NativeArray<float> damping;
		[ReadOnly] public NativeArray<float> elasticity;
		[ReadOnly] public NativeArray<float> stiffness;
		[ReadOnly] public NativeArray<float> inert;
		[ReadOnly] public NativeArray<float> friction;
		[ReadOnly] public NativeArray<float> radius;
		[ReadOnly] public NativeArray<bool> hasTransform;
		[ReadOnly] public NativeArray<Vector3> transformPosition;
		[ReadOnly] public NativeArray<Vector3> transformLocalPosition;
		[ReadOnly] public NativeArray<Vector3> parentFreezeAxis;
		[ReadOnly] public NativeArray<Matrix4x4> localToWorldMatrix;
		[ReadOnly] public NativeArray<Vector3> endOffset;
		/// <summary>
		/// isCollide, position and prevPosition lack [ReadOnly], making them the arrays this job
		/// may write back.
		/// </summary>
		public NativeArray<bool> isCollide;
		public NativeArray<Vector3> position;
		public NativeArray<Vector3> prevPosition;
		[ReadOnly] public NativeArray<DynamicBoneColliderData> colliders;

		#region Set/Get

		#endregion
		#region Public
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Execute() { }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DisposeNativeArray() { }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateParticles1() { }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateParticles2() { }
        #endregion
    }
}
