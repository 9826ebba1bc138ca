using System.Collections.Generic;
using UnityEngine;

// What a streamed scene holds: its grid of navmesh tiles and which of them were baked.
[System.Serializable]
public class SceneRef
{
	public int tileWidth;
	public int tileHeight;
	public bool[] navMeshStreamed;

	// The component on the scene object that a scene reference names; none when the scene holds no such object.
	public static T Get<T>(string inReference) where T : Component
	{
		GameObject referenced = GameObjectSceneReferences.GetGameObjectRef(inReference);
		return referenced != null ? referenced.GetComponent<T>() : null;
	}
}

public class SceneRefStorage
{
	static public SceneRefStorage inst;
	static public SceneRefStorage Inst
	{
		get
		{
			if (inst == null)
				inst = new SceneRefStorage();

			return inst;
		}
	}

	public Dictionary<string, SceneRef> nameToRef = new Dictionary<string, SceneRef>();
}
