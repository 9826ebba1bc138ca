using System.Collections.Generic;
using UnityEngine;

// Holds the colliders that cast friction on a surface (the terrain, a deforming mesh) while they touch it.
public class FrictionCasterMono : MonoBehaviour
{
    public List<Collider> frictionCasters = new List<Collider>();
}
