// The touch-react grass integration's switches: debug draws the projectiles' terrain checks.
public static class TouchReactIntegration
{
    public static bool debug;
}
