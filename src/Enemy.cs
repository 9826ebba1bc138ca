// A character hostile to the player: the bow's aim eases over one.
public class Enemy : Character
{
}
