using UnityEngine;

// A light whose flicker is an animation; the campfire steps its animator with the fire.
public class LightFlickering : MonoBehaviour
{
    public Animator m_Animator;

    public void Awake()
    {
        if (m_Animator == null)
            m_Animator = GetComponent<Animator>();
    }
}
