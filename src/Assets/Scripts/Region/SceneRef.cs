using System.Collections.Generic;

// What a streamed scene holds: its grid of navmesh tiles and which of them were baked.
[System.Serializable]
public class SceneRef
{
	public int tileWidth;
	public int tileHeight;
	public bool[] navMeshStreamed;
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
