/*
 * Collects the rigidbodies on this object and its children at Awake; Explode starts a coroutine
 * that waits explodeTimer seconds, pushes those bodies and any others within radius outward, then
 * deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleBomb : MonoBehaviour
{
    public float explodeTimer;

    public float radius;
    public float power;
    public float upwardsModifier;

    public List<Rigidbody> _rbs;

    // Use this for initialization
    public void Awake()
    {
        _rbs = new List<Rigidbody>(GetComponentsInChildren<Rigidbody>());
    }

    public void Explode()
    {
        // The position is captured now, so moving the object during the delay does not move the
        // blast centre.
        StartCoroutine(Explosion(transform.position));
    }

    public IEnumerator Explosion(Vector3 explosionPos)
    {
        yield return new WaitForSeconds(explodeTimer);

        foreach (Rigidbody rb in _rbs)
        {
            rb.AddExplosionForce(power, explosionPos, radius, upwardsModifier);
            // The sphere query is repeated for each collected body, so a body in range receives
            // force once per collected body.
            Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
            foreach (var hit in colliders)
            {
                Rigidbody rb2 = hit.attachedRigidbody;

                if (!rb2)
                    continue;

                // The body already pushed above is skipped here.
                if (rb2 != rb)
                    rb2.AddExplosionForce(power, explosionPos, radius, upwardsModifier);
            }
        }

        gameObject.SetActive(false);
    }
}
