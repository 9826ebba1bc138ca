using UnityEngine;

namespace OSA
{
    // Plays the sounds of a weapon's animation; found under the object a weapon wakes with.
    public class AnimationAudioBehaviour : MonoBehaviour
    {
    }
}
