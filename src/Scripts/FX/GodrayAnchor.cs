using UnityEngine;

namespace TalneRex.FX
{
    // Marks the object that places an attached effect's godray while a death animation is set up.
    public class GodrayAnchor : MonoBehaviour
    {
    }
}
