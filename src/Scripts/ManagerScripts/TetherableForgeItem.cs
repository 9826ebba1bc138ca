using UnityEngine;

// A forge item tethered to its place: while it respawns there its pick-up notification stays hidden.
public class TetherableForgeItem : MonoBehaviour
{
    public bool _isRespawning;
}
