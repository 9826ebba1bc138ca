/*
 * Breaks a rope by playing the snap sound at the rope when it is enabled, then destroying its
 * Rigidbody and swing Animator but not the GameObject.
 */
using UnityEngine;

public class BreakableRope : MonoBehaviour
{
    public Rigidbody body;
    public Animator ropeSwingAnim;
    public PoolNames.MasterAudioSound snapSound;

    public void BreakRope()
    {
        if (snapSound != null && snapSound.playSound)
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform(snapSound.group.ToString(), transform);
        Destroy(body);
        Destroy(ropeSwingAnim);
    }
}
