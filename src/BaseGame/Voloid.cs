using UnityEngine;

// A probe: a point and the direction it looks, for testing what the hook can reach.
public class Voloid
{
    public Vector3 position;
    public Vector3 direction;

    public Voloid(Vector3 inPosition) : this(inPosition, Vector3.zero) { }

    public Voloid(Vector3 inPosition, Vector3 inDirection)
    {
        position = inPosition;
        direction = inDirection;
    }
}
