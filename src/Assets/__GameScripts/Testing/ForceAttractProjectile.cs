using UnityEngine;

public class ForceAttractProjectile : MonoBehaviour
{
    public bool diffuse;
    public float forceRadius;
    public float forceMultiplier;
    public float ignoreAllCollisionTime;
    public LayerMask hitLayers;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        SphereCollider hitInfo;
        Rigidbody[] objs;
        if(LineCollisionSphere.InSphereCast(transform.position, forceRadius, hitLayers, out hitInfo, out objs, 0.1f, PooledObjectManager.MGR.TempPoolContainer.position, null, true))
        {
            // need to cast because otherwise it will attract objects that is in the way and not that actually within the radius
            for (int i = 0; i < objs.Length; i++)
            {
                var dir = transform.position - objs[i].transform.position;
                objs[i].AddForce(dir.normalized * forceMultiplier * Time.timeScale);
            }
        }
    }
}
