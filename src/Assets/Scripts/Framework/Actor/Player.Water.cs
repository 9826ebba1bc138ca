/*
 * Exposes the player's own velocity field through the inherited Velocity property.
 */
using UnityEngine;

public partial class Player
{
    public override Vector3 Velocity { get { return velocity; } }
}
