// The HUD's round crosshair graphic.
public class Circle : UnityEngine.UI.MaskableGraphic
{
}
