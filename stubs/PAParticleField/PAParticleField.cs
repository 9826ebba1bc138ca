// Stand-in for PA Particle Field: the field keeps its particle count; nothing is drawn.
using UnityEngine;

public class PAParticleField : MonoBehaviour
{
    public int particleCount;
    public void UpdateParticleCount(int count) => particleCount = Mathf.Max(0, count);
}
