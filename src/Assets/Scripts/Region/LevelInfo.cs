using UnityEngine;

// What a level tells of itself to the objects in it, such as the scene to come back to from a cave.
public interface ILevelInfo
{
    LevelData LevelData();
}

public class LevelData
{
    public string sceneName;
}

// The root of a level's objects: its level is the scene it was loaded in.
public class LevelInfo : MonoBehaviour, ILevelInfo
{
    public LevelData LevelData()
    {
        return new LevelData { sceneName = gameObject.scene.name };
    }
}
