using UnityEngine;

// The graphics settings menu.
public class GraphicsLogic : TalneRex.UI.UIWindow
{
}
