using UnityEngine;

public partial class CameraManager
{
    // The camera in use: whether it may leave its follow target.
    public class ActiveCamera
    {
        public bool unlockFollowTarget;
    }

    public ActiveCamera activeCamera = new ActiveCamera();

    // The look input that turns the camera.
    public Vector2 lookVector;
}
