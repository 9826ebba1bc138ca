/*
 * Gives a static handle to the instance that woke last, and to its camera, which falls back to
 * Camera.main when none is assigned.
 */
using UnityEngine;

// Holds the game's main camera (GameMain.MainCamera).
public partial class CameraManager : MonoBehaviour
{
    public static CameraManager inst;

    public Camera mainCamera;

    public Camera MainCamera => mainCamera != null ? mainCamera : Camera.main;

    public void Awake()
    {
        inst = this;
    }
}
