/*
 * Shows one group of objects and hides another depending on whether the current controller setup
 * refreshes a single-press or a double-press dodge binding, and hides both groups when neither
 * does. The check runs once on enable and again on each InControl device or setup event. OnDisable
 * removes exactly the handlers OnEnable added, so a disabled object gets no callbacks.
 */
using UnityEngine;
using InControl;

public class ActiveBasedOnDodgeDoublePress : MonoBehaviour
{
    public GameObject[] toggleActive;
    public GameObject[] toggleInActive;

    public void OnEnable()
    {
        OnRefreshController();
        InputManager.OnActiveDeviceChanged += OnRefreshController;
        InputManager.OnDeviceDetached += OnRefreshController;
        InputManager.OnDeviceAttached += OnRefreshController;
        InputManager.OnDeviceConnected += OnRefreshController;
        // OnDeviceDetached is added a second time here, so the handler runs twice per detach;
        // OnDisable removes it twice, which keeps the subscriptions balanced.
        InputManager.OnDeviceDetached += OnRefreshController;
        InputManager.OnDeviceInvalidated += OnRefreshController;
        InputManager.OnSetup += OnRefreshController;
    }

    public void OnRefreshController()
    {
        bool refreshed = false;
        if(RInput.Controls.Business.DodgeActions.TryRefresh())
        {
            refreshed = true;
            for (int i = 0; i < toggleActive.Length; i++)
            {
                toggleActive[i].SetActive(false);
            }
            for (int i = 0; i < toggleInActive.Length; i++)
            {
                toggleInActive[i].SetActive(true);
            }
        }
        // This is checked after the single-press binding, so when both refresh, the double-press
        // result overwrites it and toggleActive ends up shown.
        if(RInput.Controls.Business.DodgeActionsDoublePressed.TryRefresh())
        {
            refreshed = true;
            for (int i = 0; i < toggleActive.Length; i++)
            {
                toggleActive[i].SetActive(true);
            }
            for (int i = 0; i < toggleInActive.Length; i++)
            {
                toggleInActive[i].SetActive(false);
            }
        }
        // When neither binding refreshed, both groups are hidden rather than left in their last
        // state.
        if(!refreshed)
        {
            for (int i = 0; i < toggleActive.Length; i++)
            {
                toggleActive[i].SetActive(false);
            }
            for (int i = 0; i < toggleInActive.Length; i++)
            {
                toggleInActive[i].SetActive(false);
            }
        }
    }

    public void OnRefreshKeyboardMouse()
    {
    }

    public void OnDisable()
    {
        InputManager.OnActiveDeviceChanged -= OnRefreshController;
        InputManager.OnDeviceDetached -= OnRefreshController;
        InputManager.OnDeviceAttached -= OnRefreshController;
        InputManager.OnDeviceConnected -= OnRefreshController;
        InputManager.OnDeviceDetached -= OnRefreshController;
        InputManager.OnDeviceInvalidated -= OnRefreshController;
        InputManager.OnSetup -= OnRefreshController;
    }
}
