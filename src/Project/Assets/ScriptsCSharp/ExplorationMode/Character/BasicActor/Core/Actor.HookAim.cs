using UnityEngine;

// What a probe of the grappling hook's auto aim meets of an actor: the actor's health, while it has any.
public partial class Actor
{
    public class HealthIntersection
    {
        public Actor health;
    }

    // The actor's health when the actor is alive and lies ahead of the probe (anywhere when the probe looks no way).
    public HealthIntersection GetHealthIntersection(Voloid inProbe)
    {
        if (IsDead)
            return null;
        if (inProbe.direction != Vector3.zero && Vector3.Dot(transform.position - inProbe.position, inProbe.direction) < 0f)
            return null;
        return new HealthIntersection { health = this };
    }
}
