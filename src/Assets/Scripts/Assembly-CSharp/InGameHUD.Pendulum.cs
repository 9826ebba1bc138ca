// How long the HUD stays shown after the pendulum, and whether the scene capture shows its parameters in world space.
public partial class InGameHUD
{
    public class SceneCapture
    {
        public bool InWorldSpaceParameters;
    }

    public SceneCapture _sceneCapture = new SceneCapture();
    public float visibilityTimer;
    public float visibilityTimerGTMP;

    public SceneCapture SceneCaptureHolder() { return _sceneCapture; }
}
