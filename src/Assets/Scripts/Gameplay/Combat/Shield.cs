using UnityEngine;

// A held shield: hits on its zones while raised recoil the attacker instead of hurting the holder.
public class Shield : MonoBehaviour
{
    [Tooltip("Colliders that take hits for the holder")]
    public Collider[] hitZones = new Collider[0];
    public bool raised;
    [Tooltip("Seconds between two recoils")]
    public float recoilCooldown = 0.5f;

    public float _lastRecoilTime = float.NegativeInfinity;
    public Vector3 _lastRecoilForce;

    public bool IsHitZone(Collider inCollider)
    {
        return System.Array.IndexOf(hitZones, inCollider) >= 0;
    }

    public bool CanRecoil()
    {
        return raised && Time.time - _lastRecoilTime >= recoilCooldown;
    }

    // Pushes the holder back along inForce.
    public void Recoil(Vector3 inForce)
    {
        _lastRecoilTime = Time.time;
        _lastRecoilForce = inForce;
        Rigidbody body = GetComponentInParent<Rigidbody>();
        if (body != null && !body.isKinematic)
            body.AddForce(inForce, ForceMode.Impulse);
    }
}
