using UnityEngine;

// What the world last did to this AI (explosions, pushes), for its behaviours to react to.
public class AIController : MonoBehaviour
{
    public bool _IsBraced;
    public bool _IsStructureCompromised;
    public float _RootDisplacement;
    public Vector3 _Direction;
    public float _InfluenceRadius;
    public float _Force;
    public float _ForwardForce;
}
