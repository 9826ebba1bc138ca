using UnityEngine;

// Plays the game's one-off sounds where they happen.
public class AudioController : MonoBehaviour
{
    public static AudioController instance;

    public AudioSource audioSource;

    public void Awake()
    {
        instance = this;
        if (audioSource == null)
            audioSource = GetComponent<AudioSource>();
    }

    // Plays the sound at the transform's place.
    public void PlayAudio(Transform inAt)
    {
        transform.position = inAt.position;
        if (audioSource != null)
            audioSource.Play();
    }
}
