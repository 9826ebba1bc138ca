/*
 * Runs in edit mode and carries a radius, a sector flag, a sector array and a position, but every
 * Unity callback here has an empty body, so enabling, updating or selecting it does nothing.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

[ExecuteInEditMode]
public class EditorStreaming : MonoBehaviour
{
	public float radius;
	public bool collectSectors;

	public SECTR_Sector[] _sectors;
	public Vector3 _position;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Start()
	{
		
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Update()
	{
		
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnDrawGizmosSelected()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnEnable()
	{

	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnDisable()
	{
		
	}
}
