// The stages of the world: the area the boss's level is.
public static class StageManager
{
    public static int bossWorld;
}
