// The player's hazard check, used by hazards whose collider is not one of the player's.
public partial class Player
{
    public PlayerHazardCheck playerHazardCheck;
}
