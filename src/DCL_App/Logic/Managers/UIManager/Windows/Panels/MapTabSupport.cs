using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The map areas whose reveal shows in the saved game.
public enum MapName
{
    Aqueducts
}

// The menus' navigation: while a panel animates, the last selection is not remembered.
public class UINavigation
{
    public static readonly UINavigation Instance = new UINavigation();
    public bool DisableSetLast;
}

// The map notes' look in the map tab.
public class MapNoteManager : MonoBehaviour
{
    public static MapNoteManager Instance => SingletonManager.Get<MapNoteManager>();
    public ColorBlock buttonColors = ColorBlock.defaultColorBlock;
}

public static class SpriteRelease
{
    // The map gives back the sprite it no longer shows.
    public static void Release(this Sprite inSprite)
    {
        Resources.UnloadAsset(inSprite);
    }
}

public partial class GameManager
{
    // The saved state of the running game: the map icons that are available.
    public class GameStateMachine
    {
        public class SavedState
        {
            public List<RectTransform> availableMaps = new List<RectTransform>();
        }

        public SavedState CurrentSavedState = new SavedState();
    }

    public readonly GameStateMachine stateMachine = new GameStateMachine();
}

public partial class PlayerController
{
    public static PlayerController Instance => FindObjectOfType<PlayerController>();
}
