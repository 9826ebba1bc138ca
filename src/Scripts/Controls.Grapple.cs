// The movement states the grappling hook reads and clears.
public partial class Controls
{
    public bool Crouching => _generalAction.Crouch.IsPressed;
    public bool Grounded;
    public bool Melee;
    public bool Climbing;
    public bool AirControl;
    public bool FreeNinja;
    public bool ForceRelease;
    public bool FreeClimbing;
}
