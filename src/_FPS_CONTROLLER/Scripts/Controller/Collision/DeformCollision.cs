using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TalneRex;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.PlayerLoop;

public partial class DeformCollision : MeshCollision
{
	public struct BakeJob : IJob
	{
		public int meshID;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void Execute()
		{
			Physics.BakeMesh(meshID, false);
		}
	}

	public static int _lastPhysicsSync = int.MinValue;
	private Action _onPostLateUpdate;
	
	public event Action onPostLateUpdate
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)] add
		{
			this._onPostLateUpdate = (Action)Delegate.Combine(this._onPostLateUpdate, value);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)] remove
		{
			this._onPostLateUpdate = (Action)Delegate.Remove(this._onPostLateUpdate, value);
		}
	}

	public UnityEngine.MeshCollider m_meshCollider;
	public SkinnedMeshRenderer m_skinnedMesh;
	public Mesh m_bakeMesh;
	public int _bakedFrame;

	public int m_copyFrameCount;
	public int[] m_copyTriangles;
	public List<Vector3> m_copyVerts;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override void Awake()
	{
		base.Awake();

		this.m_meshCollider = base.GetComponent<UnityEngine.MeshCollider>();
		this.m_skinnedMesh = base.GetComponent<SkinnedMeshRenderer>();
		this.m_bakeMesh = new Mesh();
		this.m_bakeMesh.MarkDynamic();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void OnEnable()
	{
		UnityEngine.LowLevel.PlayerLoopSystem loop = UnityEngine.LowLevel.PlayerLoop.GetCurrentPlayerLoop();

		for (int i = 0; i < loop.subSystemList.Length; ++i)
		{
			if (loop.subSystemList[i].type == typeof(PostLateUpdate))
			{
				for (int j = 0; j < loop.subSystemList[i].subSystemList.Length; ++j)
				{
					if (loop.subSystemList[i].subSystemList[j].type == typeof(PostLateUpdate.FinishLateSubmitRendering))
					{
						var list = loop.subSystemList[i].subSystemList[j].subSystemList.AddToArray
						(
							new UnityEngine.LowLevel.PlayerLoopSystem
							{
								updateDelegate = this.LateUpdate,
								type = typeof(DeformCollision)
							}
						);

						loop.subSystemList[i].subSystemList[j].subSystemList = list;

						UnityEngine.LowLevel.PlayerLoop.SetPlayerLoop(loop);
						break;
					}
				}

				break;
			}
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override void OnDisable()
	{
		base.OnDisable();
		DeformCollisionReset?.Invoke();

		UnityEngine.LowLevel.PlayerLoopSystem loop = UnityEngine.LowLevel.PlayerLoop.GetCurrentPlayerLoop();

		for (int i = 0; i < loop.subSystemList.Length; ++i)
		{
			if (loop.subSystemList[i].type == typeof(PostLateUpdate))
			{
				for (int j = 0; j < loop.subSystemList[i].subSystemList.Length; ++j)
				{
					if (loop.subSystemList[i].subSystemList[j].type == typeof(PostLateUpdate.FinishLateSubmitRendering))
					{
						loop.subSystemList[i].subSystemList[j].subSystemList = Array.FindAll
						(
							loop.subSystemList[i].subSystemList[j].subSystemList,
							match => match.type != typeof(DeformCollision) || match.updateDelegate.Target != (object)this
						);

						UnityEngine.LowLevel.PlayerLoop.SetPlayerLoop(loop);
						break;
					}
				}

				break;
			}
		}
	}

	public void FirstLateUpdate()
	{
		this._onPostLateUpdate?.Invoke();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void LateUpdate()
	{
		if (DeformCollision._lastPhysicsSync != Time.frameCount)
		{
			DeformCollision._lastPhysicsSync = Time.frameCount;
			CustomPhysics.SyncTransforms();
		}

		if (Application.isPlaying)
		{
			this.m_skinnedMesh.BakeMesh(this.m_bakeMesh, true);
		}
		else
		{
			this.m_skinnedMesh.sharedMesh = this.m_bakeMesh;
			this.m_bakeMesh.bounds = this.m_skinnedMesh.bounds;
		}
		
		this.m_meshCollider.sharedMesh = this.m_bakeMesh;

		this.m_copyTriangles = this.m_meshCollider.sharedMesh.triangles;

		this.m_copyVerts.Clear();
		this.m_meshCollider.sharedMesh.GetVertices(this.m_copyVerts);

		this.m_copyFrameCount = Time.frameCount;
		this._bakedFrame      = Time.frameCount;

		if (this.m_skinnedMesh.rootBone)
		{
			this.m_skinnedMesh.rootBone.localPosition    = Vector3.zero;
			this.m_skinnedMesh.rootBone.localRotation    = Quaternion.identity;
			this.m_skinnedMesh.rootBone.localScale       = Vector3.one;
		}
	}

	public BakeJob _bakeJob;
	public JobHandle _jobHandle;

	[MethodImpl(MethodImplOptions.AggressiveInlining)] 
	public void CheckValidVerts(bool inAllowOneFrame = false)
	{
#if UNITY_EDITOR
		if (!Application.isPlaying)
		{
			return;
		}

		if ((!inAllowOneFrame && this.m_copyFrameCount != Time.frameCount) ||
		    ( inAllowOneFrame && this.m_copyFrameCount > Time.frameCount) ||
		     this.m_copyFrameCount < Time.frameCount - 1)
		{
			Debug.LogError
			(
				"DeformCollision " + this.GetInstanceID().ToString() + "\n" +
				"frameCount in CheckValidVerts = " + Time.frameCount.ToString() +
				", lastFrameCount=" + this.m_copyFrameCount.ToString()
			);
		}
#endif
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)] 
	public bool GetPoint(int inTriangleIndex, Vector3 inBarycentricCoordinate, out Vector3 outPoint, bool inAllowOneFrame = false)
	{
		CheckValidVerts(inAllowOneFrame);

		if (this.m_copyTriangles == null || (this.m_copyTriangles.Length - 3) < (inTriangleIndex * 3))
		{
			outPoint = Vector3.zero;
			return false;
		}

		var tris = this.m_copyTriangles;
		int vInd = tris[inTriangleIndex * 3];
		var v1 = this.m_copyVerts[vInd];
		vInd = tris[inTriangleIndex * 3 + 1];
		var v2 = this.m_copyVerts[vInd];
		vInd = tris[inTriangleIndex * 3 + 2];
		var v3 = this.m_copyVerts[vInd];

		outPoint =
			inBarycentricCoordinate.x * v1
			+ inBarycentricCoordinate.y * v2
			+ inBarycentricCoordinate.z * v3;

		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool GetPointAndRotation(int inTriangleIndex, Vector3 inBarycentricCoordinate, out Vector3 outPoint, out Quaternion outPointRotation, bool inAllowOneFrame = false)
	{
		CheckValidVerts(inAllowOneFrame);

		if (this.m_copyTriangles == null || (this.m_copyTriangles.Length - 3) < (inTriangleIndex * 3))
		{
			outPoint         = Vector3.zero;
			outPointRotation = Quaternion.identity;
			return false;
		}

		var tris = this.m_copyTriangles;
		int vInd = tris[inTriangleIndex * 3];
		var v1 = this.m_copyVerts[vInd];
		vInd = tris[inTriangleIndex * 3 + 1];
		var v2 = this.m_copyVerts[vInd];
		vInd = tris[inTriangleIndex * 3 + 2];
		var v3 = this.m_copyVerts[vInd];

		outPoint =
			inBarycentricCoordinate.x * v1
			+ inBarycentricCoordinate.y * v2
			+ inBarycentricCoordinate.z * v3;

		outPointRotation = GetPointRotation(inTriangleIndex, outPoint, Vector3.Cross(v2 - v1, v3 - v1).normalized);
		return true;
	}
	
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool GetTriangleNormal(int inTriangleIndex, out Vector3 outNormal, bool inAllowOneFrame = false)
	{
		CheckValidVerts(inAllowOneFrame);

		if (this.m_copyTriangles == null || (this.m_copyTriangles.Length - 3) < (inTriangleIndex * 3))
		{
			outNormal = Vector3.zero;
			return false;
		}

		var tris = this.m_copyTriangles;
		int vInd = tris[inTriangleIndex * 3];
		var v1 = this.m_copyVerts[vInd];
		vInd = tris[inTriangleIndex * 3 + 1];
		var v2 = this.m_copyVerts[vInd];
		vInd = tris[inTriangleIndex * 3 + 2];
		var v3 = this.m_copyVerts[vInd];

		outNormal = Vector3.Cross(v2 - v1, v3 - v1).normalized;
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool GetTriangleNormalAndPointRotation(int inTriangleIndex, Vector3 inPoint, out Vector3 outTriangleNormal, out Quaternion outPointRotation, bool inAllowOneFrame = false)
	{
		CheckValidVerts(inAllowOneFrame);

		if (this.m_copyTriangles == null || (this.m_copyTriangles.Length - 3) < (inTriangleIndex * 3))
		{
			outTriangleNormal = Vector3.zero;
			outPointRotation  = Quaternion.identity;
			return false;
		}

		var tris = this.m_copyTriangles;
		int vInd = tris[inTriangleIndex * 3];
		var v1 = this.m_copyVerts[vInd];
		vInd = tris[inTriangleIndex * 3 + 1];
		var v2 = this.m_copyVerts[vInd];
		vInd = tris[inTriangleIndex * 3 + 2];
		var v3 = this.m_copyVerts[vInd];

		outTriangleNormal = Vector3.Cross(v2 - v1, v3 - v1).normalized;
		outPointRotation  = GetPointRotation(inTriangleIndex, inPoint, outTriangleNormal);
		return true;
	}
	
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool GetPointRotation(int inTriangleIndex, Vector3 inPoint, Vector3 inTriangleNormal, out Quaternion outRotation, bool inAllowOneFrame = false)
	{
		CheckValidVerts(inAllowOneFrame);

		if (this.m_copyTriangles == null || (this.m_copyTriangles.Length - 3) < (inTriangleIndex * 3))
		{
			outRotation = Quaternion.identity;
			return false;
		}

		var tris = this.m_copyTriangles;
		int vInd = tris[inTriangleIndex * 3];
		var v1 = this.m_copyVerts[vInd];
		vInd = tris[inTriangleIndex * 3 + 1];
		var v2 = this.m_copyVerts[vInd];
		vInd = tris[inTriangleIndex * 3 + 2];
		var v3 = this.m_copyVerts[vInd];
		
		Vector3 u = v3 - v1;
		Vector3 v = v2 - v1;

		Vector3 forward = u - Vector3.Project(u, v);

		if (inTriangleNormal.z < 0)
		{
			inTriangleNormal = -inTriangleNormal;
		}

		outRotation = this.transform.rotation *
		              (Quaternion.FromToRotation(Vector3.forward, forward) *
		               Quaternion.FromToRotation(Vector3.up, inTriangleNormal));
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool GetPointRotation(int inTriangleIndex, Vector3 inPoint, out Quaternion outPointRotation, bool inAllowOneFrame = false)
	{
		CheckValidVerts(inAllowOneFrame);

		if (this.m_copyTriangles == null || (this.m_copyTriangles.Length - 3) < (inTriangleIndex * 3))
		{
			outPointRotation = Quaternion.identity;
			return false;
		}

		var tris = this.m_copyTriangles;
		int vInd = tris[inTriangleIndex * 3];
		var v1 = this.m_copyVerts[vInd];
		vInd = tris[inTriangleIndex * 3 + 1];
		var v2 = this.m_copyVerts[vInd];
		vInd = tris[inTriangleIndex * 3 + 2];
		var v3 = this.m_copyVerts[vInd];

		var triangleNormal = Vector3.Cross(v2 - v1, v3 - v1).normalized;

		outPointRotation = GetPointRotation(inTriangleIndex, inPoint, triangleNormal);
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Quaternion GetPointRotation(int inTriangle, Vector3 inPoint, Vector3 inTriangleNormal)
	{
		CheckValidVerts();

		var tris = this.m_copyTriangles;
		int vInd = tris[inTriangle * 3];
		var v1 = this.m_copyVerts[vInd];
		vInd = tris[inTriangle * 3 + 1];
		var v2 = this.m_copyVerts[vInd];
		vInd = tris[inTriangle * 3 + 2];
		var v3 = this.m_copyVerts[vInd];
		
		Vector3 u = v3 - v1;
		Vector3 v = v2 - v1;

		Vector3 forward = u - Vector3.Project(u, v);

		if (inTriangleNormal.z < 0)
		{
			inTriangleNormal = -inTriangleNormal;
		}

		var shortestRotationUp      = Quaternion.FromToRotation(Vector3.up, inTriangleNormal);
		var shortestRotationForward = Quaternion.FromToRotation(Vector3.forward, forward);
		return this.transform.rotation * (shortestRotationForward * shortestRotationUp);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool GetLedgeBarycentric(int inTriangleIndex, Vector3 inPoint, Vector3 inRayDirection, out Vector3 outBarycentricCoordinate, out Vector3 outLedgePoint, bool inAllowOneFrame = false)
	{
		CheckValidVerts(inAllowOneFrame);
		
		if (this.m_copyTriangles == null || (this.m_copyTriangles.Length - 3) < (inTriangleIndex * 3))
		{
			outBarycentricCoordinate = Vector3.zero;
			outLedgePoint = Vector3.zero;
			return false;
		}

		var tris = this.m_copyTriangles;
		int vInd = tris[inTriangleIndex * 3];
		var v1 = this.m_copyVerts[vInd];
		vInd = tris[inTriangleIndex * 3 + 1];
		var v2 = this.m_copyVerts[vInd];
		vInd = tris[inTriangleIndex * 3 + 2];
		var v3 = this.m_copyVerts[vInd];

		var triangleNormal = this.transform.TransformDirection(Vector3.Cross(v2 - v1, v3 - v1)).normalized;

		var rayEndPoint = inPoint + -inRayDirection * CameraCollision._LedgeDistance;
		Physics.Raycast(rayEndPoint, -triangleNormal, out var hit);

		if (!hit.collider || hit.triangleIndex != inTriangleIndex)
		{
			outBarycentricCoordinate = Vector3.zero;
			outLedgePoint = Vector3.zero;
			return false;
		}

		Vector3 triangle   = hit.barycentricCoordinate;
		float   maxPercent = Mathf.Max(triangle.x, triangle.y, triangle.z);

		for (int i = 0; i < 3; ++i)
		{
			Vector3 tinyCoordinate = hit.barycentricCoordinate + MeshHelper._TriangleMoveCoordinates[i];

			if (tinyCoordinate.x < 0 || tinyCoordinate.y < 0 || tinyCoordinate.z < 0)
			{
				tinyCoordinate = hit.barycentricCoordinate - MeshHelper._TriangleMoveCoordinates[i];
			}
			
			v1 = hit.collider.transform.TransformPoint(this.m_copyVerts[tris[inTriangleIndex * 3]]);
			v2 = hit.collider.transform.TransformPoint(this.m_copyVerts[tris[inTriangleIndex * 3 + 1]]);
			v3 = hit.collider.transform.TransformPoint(this.m_copyVerts[tris[inTriangleIndex * 3 + 2]]);

			Vector3 p = tinyCoordinate.x * v1 + tinyCoordinate.y * v2 + tinyCoordinate.z * v3;

			if (!Physics.Raycast(new Ray(p + triangleNormal * CameraCollision._LedgeDistance, -triangleNormal),
				out var tinyHit, CameraCollision._LedgeDistance))
			{
				outBarycentricCoordinate = Vector3.zero;
				outLedgePoint = Vector3.zero;
				return false;
			}

			triangle += MeshHelper._TriangleBarycentricDirections[i] * (1 - tinyHit.distance / CameraCollision._LedgeDistance);
		}

		float ledgePercent = Mathf.Max(triangle.x, triangle.y, triangle.z);

		const float threshold = .99f;

		Vector3 newUVw;

		if (ledgePercent >= threshold)
		{
			newUVw = (triangle - hit.barycentricCoordinate).normalized * maxPercent;
			triangle = hit.barycentricCoordinate;
		}
		else
		{
			newUVw = hit.barycentricCoordinate;
		}

		outBarycentricCoordinate = triangle;
		outLedgePoint = newUVw;
		return true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool GetBarycentricCoordinate(int inTriangleIndex, Vector3 inPoint, out Vector3 outBarycentricCoordinate, bool inAllowOneFrame = false)
	{
		CheckValidVerts(inAllowOneFrame);
		
		if (this.m_copyTriangles == null || (this.m_copyTriangles.Length - 3) < (inTriangleIndex * 3))
		{
			outBarycentricCoordinate = Vector3.zero;
			return false;
		}
		
		var tris = this.m_copyTriangles;
		int vInd = tris[inTriangleIndex * 3];
		var v0 = this.m_copyVerts[vInd];
		vInd = tris[inTriangleIndex * 3 + 1];
		var v1 = this.m_copyVerts[vInd];
		vInd = tris[inTriangleIndex * 3 + 2];
		var v2 = this.m_copyVerts[vInd];

		var rayEndPoint = inPoint + CameraCollision._LedgeDistance * (inPoint - transform.position).normalized;
		var v3 = (rayEndPoint - transform.position).normalized;


		var normal = Vector3.Cross(v0 - v1, v0 - v2).normalized;
		if (Vector3.Angle(v3, normal) < 90)
		{
			normal = -normal;
		}

		var project = v0 - normal * Vector3.Dot(v0 - rayEndPoint, normal);

		Vector3 f1 = v0 - project, f2 = v1 - project, f3 = v2 - project;
		Vector3 a  = Vector3.Cross(v0 - v1, v0 - v2), a1 = Vector3.Cross(f2, f3), a2 = Vector3.Cross(f3, f1), a3 = Vector3.Cross(f1, f2);
		
		outBarycentricCoordinate = new Vector3(a1.magnitude / a.magnitude, a2.magnitude / a.magnitude, a3.magnitude / a.magnitude);
		return outBarycentricCoordinate.x == outBarycentricCoordinate.x
		       && outBarycentricCoordinate.y == outBarycentricCoordinate.y
		       && outBarycentricCoordinate.z == outBarycentricCoordinate.z;
    }
}
