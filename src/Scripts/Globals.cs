using UnityEngine;
using UnityEngine.Audio;

// Settings the whole game shares, kept on one object of the scene (made when the scene has none).
public partial class Globals : MonoBehaviour
{
    [Tooltip("The mixer every game sound goes through")]
    public AudioMixer audioMixer;

    public static Globals Instance { get { return SingletonManager.Get<Globals>(); } }
}
