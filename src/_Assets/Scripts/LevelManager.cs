using UnityEngine;

// The level's own controllers, for the pieces of the level that answer to them.
public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance { get; private set; }

    [Tooltip("Set in the wishing cave only")]
    public LevelSpecificControllers.WishingCaveLevelController WishingCaveLevelController;

    public void Awake()
    {
        Instance = this;
    }

    public void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }
}
