// The movement states the grappling hook reads and clears.
public partial class Controls
{
    public bool Crouching;
    public bool Grounded;
    public bool Melee;
    public bool Climbing;
    public bool AirControl;
    public bool FreeNinja;
    public bool ForceRelease;
    public bool FreeClimbing;
}
