using UnityEngine;

public class BreakableRope : MonoBehaviour
{
    public Rigidbody body;
    public Animator ropeSwingAnim;
    public PoolNames.MasterAudioSound snapSound;

    public void BreakRope()
    {
        MAH.PlaySfx(snapSound);
        Destroy(body);
        Destroy(ropeSwingAnim);
    }
}
