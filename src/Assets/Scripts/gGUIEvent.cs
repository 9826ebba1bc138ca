using System;

// Events the HUD listens to.
public static class gGUIEvent
{
    // An action (Climb, Roll, Jump) reserves its stamina on the stamina bar, or gives the reservation up.
    public static Action<string, bool> OnReserveStamina;
}
