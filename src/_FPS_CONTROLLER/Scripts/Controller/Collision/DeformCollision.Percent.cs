// How far the body has come into its collision; past 1 it is all the way in (the boss wolf's trigger stops it there).
public partial class DeformCollision
{
    public float curPercentCollision;
}
