using UnityEngine;

// The layers that combat's casts (falling attacks finding the ground, hits) test: all that raycasts hit by default.
public partial class GameData
{
    public LayerMask GetCombatLayerMask()
    {
        return Physics.DefaultRaycastLayers;
    }
}
