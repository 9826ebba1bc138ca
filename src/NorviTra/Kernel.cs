namespace TalneRex
{
    // The game clock's slow motion scale, as the objects that slow time last asked for it.
    public static class Kernel
    {
        public static float timeDilationScale = 1f;
    }
}
