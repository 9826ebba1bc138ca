using System;
using System.Collections.Generic;
using UnityEngine;

public enum MenuState
{
    Root
}

// The state that the menus play; GameMain puts it back to the root when the game returns to the menu.
public class MenuManager : MonoBehaviour
{
    public static MenuManager inst;

    public static MenuManager Instance { get { return MenuManager.inst != null ? MenuManager.inst : (MenuManager.inst = FindObjectOfType<MenuManager>()); } }

    public MenuState _menuState;

    // Who listens to each menu message, and the object it is heard from (null: any).
    public Dictionary<string, List<KeyValuePair<UnityEngine.Object, Action>>> _listeners = new Dictionary<string, List<KeyValuePair<UnityEngine.Object, Action>>>();

    public MenuState State => _menuState;

    public void PlayMenuState(MenuState inState)
    {
        Debug.Log($"Menu state {inState}");
        _menuState = inState;
    }

    public void AddListener(string inMessage, UnityEngine.Object inFrom, Action inListener)
    {
        if (!_listeners.TryGetValue(inMessage, out var list))
            _listeners[inMessage] = list = new List<KeyValuePair<UnityEngine.Object, Action>>();
        list.Add(new KeyValuePair<UnityEngine.Object, Action>(inFrom, inListener));
    }

    public void RemoveListener(string inMessage, Action inListener)
    {
        if (_listeners.TryGetValue(inMessage, out var list))
            list.RemoveAll(listener => listener.Value == inListener);
    }
}
