using UnityEngine;

// A pooled effect: plays its particle systems, and goes back to its pool once they have all died out.
public class ParticleAutoDespawn : MonoBehaviour
{
    public ParticleSystem[] _particleSystems;
    public bool _playing;

    public void Play()
    {
        _particleSystems = GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < _particleSystems.Length; i++)
            _particleSystems[i].Play();
        _playing = true;
    }

    public void Update()
    {
        if (!_playing)
            return;

        for (int i = 0; i < _particleSystems.Length; i++)
        {
            if (_particleSystems[i] != null && _particleSystems[i].IsAlive())
                return;
        }

        _playing = false;
        WorldGlobal.spawnManager.DeSpawn(gameObject);
    }
}
