using UnityEngine;

public enum MenuState
{
    Root
}

// The state that the menus play; GameMain puts it back to the root when the game returns to the menu.
public class MenuManager : MonoBehaviour
{
    public MenuState _menuState;

    public MenuState State => _menuState;

    public void PlayMenuState(MenuState inState)
    {
        Debug.Log($"Menu state {inState}");
        _menuState = inState;
    }
}
