using UnityEngine;

// The parent of a fire's particle systems: scaled as one, and put back to its start when the fire goes out.
public class ParticleScaler : MonoBehaviour
{
    public ParticleSystem[] m_particles;
    public Vector3 _startScale;

    public void Awake()
    {
        // An inspector list wins; otherwise all child systems are used, inactive ones included.
        if (m_particles == null || m_particles.Length == 0)
            m_particles = GetComponentsInChildren<ParticleSystem>(true);
        _startScale = transform.localScale;
    }

    public void Reset()
    {
        // Zero means Awake has not run yet (Unity also calls Reset in the editor), so the current
        // scale becomes the start.
        if (_startScale == Vector3.zero)
            _startScale = transform.localScale;
        transform.localScale = _startScale;
        if (m_particles == null)
            return;
        foreach (ParticleSystem particles in m_particles)
        {
            // Clear after Stop so particles already emitted vanish too.
            particles.Stop();
            particles.Clear();
        }
    }
}
