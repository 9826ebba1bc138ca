// The sticky bombs' shared state: the player who threw the last one.
public static class StickyBombPoolHelper
{
    public static Actor _attacker;
}
