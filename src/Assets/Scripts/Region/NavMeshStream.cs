using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;
using System.Runtime.CompilerServices;

/// <summary>
/// NavMeshStream constructs a navmesh dynamically from a grid of NavMesh tiles
/// </summary>
public partial class NavMeshStream : MonoBehaviour
{
    public const int InvalidTileIndex = -1;

    #region Singleton Methods

    public static bool alreadyCreate = false;

    static public bool exitGame = false;

    static public NavMeshStream inst;
    static public NavMeshStream Inst // always returns valid instance.
    {
	    [MethodImpl(MethodImplOptions.AggressiveInlining)]
	    get
        {
	        if(!inst)
		        Create();

	        return inst;
        }
    }

	static public bool Available
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get
		{
			return inst != null;
		}
	}

	static public bool ShuttingDown
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get
		{
			return exitGame;
		}
	}

	#endregion

	#region Exclude Tiles

	[Tooltip("What tiles we want to exclude. So the system knows specific tile is not part of game")]
	public Vector2Int[] excludeTiles;

	public HashSet<int> _excludeTiles;

	#endregion

	#region Loaded/Unloaded/Prep tile interface
	
	public HashSet<int> _loadedTiles;

	#endregion

	public void Awake()
	{
		if (alreadyCreate)
		{
			Destroy(gameObject);
			return;
		}

		_excludeTiles = new HashSet<int>();
		_loadedTiles = new HashSet<int>();

		for (int i = 0; i < excludeTiles.Length; ++i)
		{
			int tileX = excludeTiles[i].x;
			int tileZ = excludeTiles[i].y;

			_excludeTiles.Add(tileZ << 16 | tileX);
		}

		// This is something we don't want to destroy
		DontDestroyOnLoad(gameObject);

		inst = this;
	}

	public void OnDestroy()
	{
		alreadyCreate = false;
	}

	public void OnApplicationQuit()
	{
		exitGame = true;
		inst = null;
	}

	#region Exclude

	public bool IsExcludeTile(int inX, int inZ)
	{
		// Grab the tile
		int index = inZ << 16 | inX;
		if (_excludeTiles.Contains(index))
			return true;

		return false;
	}

	public bool IsExcludeTile(int inTileIndex)
	{
		if (_excludeTiles.Contains(inTileIndex))
			return true;

		return false;
	}

	#endregion

	#region Tile Index
	
	/// <summary>
	/// Get the tile index based on inX and inZ.
	/// 
	/// Available only 65535 tile.
	/// </summary>
	public int NavMeshTileIndex(float inX, float inZ)
	{
		// Grab the tile
		int indexZ = (int)Mathf.Floor(inZ / 256);
		int indexX = (int)Mathf.Floor(inX / 256);

		int index = indexZ << 16 | indexX;
		return index;
	}

	/// <summary>
	/// Get the tile index based on inX and inZ and give out x and z index.
	/// 
	/// Available only 65535 tile.
	/// </summary>
	public int NavMeshTileIndex(float inX, float inZ, out int outIndexX, out int outIndexZ)
	{
		// Grab the tile
		outIndexZ = (int)Mathf.Floor(inZ / 256);
		outIndexX = (int)Mathf.Floor(inX / 256);

		int index = outIndexZ << 16 | outIndexX;
		return index;
	}

	public int IsNavMeshTileLoaded(Vector3 inPosition, string inSceneName)
	{
		int outIndexX;
		int outIndexZ;

		int index = NavMeshTileIndex(inPosition.x, inPosition.z, out outIndexX, out outIndexZ);

		return IsNavMeshTileLoaded(outIndexX, outIndexZ, inSceneName) ? index : InvalidTileIndex;
	}

	/// <summary>
	/// Check to see if the tile exist in the region.
	/// </summary>
	public bool IsNavMeshTileLoaded(int inTileX, int inTileZ, string inSceneName)
	{
		int index = inTileZ << 16 | inTileX;

		SceneRef sceneRef;

		if (SceneRefStorage.Inst.nameToRef.TryGetValue(inSceneName, out sceneRef))
		{
			// Pure in case we don't hit this condition!
			if(inTileX >= sceneRef.tileWidth || inTileZ >= sceneRef.tileHeight)
				return false;

			if (sceneRef.navMeshStreamed[inTileX + (sceneRef.tileHeight - inTileZ - 1) * sceneRef.tileWidth])
			{
				if (_excludeTiles.Contains(index))
				{
					return false;
				}

				return true;
			}
		}

		return false;
	}

	#endregion

	#region Tile Loaded/Tile Unloaded

	public void TileLoaded(NavMeshRef inNavMeshRef)
	{
		int index = inNavMeshRef.tileZ << 16 | inNavMeshRef.tileX;

		_loadedTiles.Add(index);
	}

	public void TileUnloaded(NavMeshRef inNavMeshRef)
	{
		int index = inNavMeshRef.tileZ << 16 | inNavMeshRef.tileX;
		
		_loadedTiles.Remove(index);
	}

	#endregion
}
