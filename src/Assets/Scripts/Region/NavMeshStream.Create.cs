using UnityEngine;

public partial class NavMeshStream
{
	// Makes the one stream object when none is in the scene; later copies destroy themselves in Awake.
	static public void Create()
	{
		new GameObject("NavMeshStream").AddComponent<NavMeshStream>();
		alreadyCreate = true;
	}
}
