// Called when the actor is hit, for whoever set it.
public partial class Actor
{
    public System.Action<Actor> hitCallback;
}
