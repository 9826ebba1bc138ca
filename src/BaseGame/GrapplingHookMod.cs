using UnityEngine;

// The grappling hook's settings: its crosshair, its rope and how it pulls.
public static class GrapplingHookMod
{
    // Keep the crosshair on screen, not only while aiming.
    public static bool hookshotCrosshair;
    // 0: a silent rope; 1: the rope plays its sounds and scrolls while it flies; 2: the rope scrolls steadily.
    public static int _ropeSetting = 1;
    // Pull the player along the acceleration curve; off, the player is moved straight to the hook point.
    public static bool _hookSetting = true;
    // Seconds the player counts as having just shot the hook.
    public static float _grappleTime = 0.5f;

    // An object in reach is a pick when there is none yet or it is not the one held; outMode: 0 none, 1 first pick, 2 a new pick.
    public static bool Valid(ShadowMonobehavior inFound, bool inHasCloser, ShadowMonobehavior inCloser, bool inInReach, out int outMode)
    {
        outMode = !inInReach || inFound == inCloser ? 0 : inHasCloser ? 2 : 1;
        return outMode != 0;
    }
}
