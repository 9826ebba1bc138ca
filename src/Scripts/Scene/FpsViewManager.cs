using UnityEngine;

// The first-person view's mode; GameMain sets it back when the game returns to the menu.
public class FpsViewManager : MonoBehaviour
{
    public enum FPSMode
    {
        SwitchMissileVacuum
    }

    public FPSMode _fpsMode;

    public FPSMode Mode => _fpsMode;

    public void SetFpsMode(FPSMode inMode)
    {
        _fpsMode = inMode;
    }
}
