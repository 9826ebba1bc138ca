/*
 * Scatters short-lived particle effects on surfaces around this object at random intervals. Update
 * counts time toward a randomly rolled wait, then casts down from a random point above the object.
 * A hit that is too low, or too close to a recent point, is rejected. Accepted points go into a
 * small ring of recent positions that later checks use.
 */
using TalneRex;
using UnityEngine;

public class EnvironmentParticles : MonoBehaviour
{
    public float radius;
    public float minHeightToSpawn;

    public float minDistanceFromPrevious;
    public int previousCount;

    public bool ifFailSpawnKeepTrying;

    public LayerMask hitLayers;

    public float effectMinWaitTime;
    public float effectMaxWaitTime;

    public Transform[] particleEffects;

    public float _effectWait;
    public float _currentWaitTime;

    public int _count;
    public Vector3[] _previous;

    public Ray _ray;
    public RaycastHit _hitInfo;

    /// <summary>
    /// The first wait is rolled here. The ring of recent points starts filled with Vector3.zero, so
    /// hits within minDistanceFromPrevious of the world origin are rejected until those slots are
    /// overwritten.
    /// </summary>
    public void Start()
    {
        _effectWait = Random.Range(effectMinWaitTime, effectMaxWaitTime);

        _previous = new Vector3[previousCount];
    }

    public void Update()
    {
        _currentWaitTime += Time.deltaTime;

        if (_currentWaitTime > _effectWait)
        {
            bool foundPosition = false;

            while (foundPosition == false)
            {
                // The origin sits radius above this object. Its x and z offsets come from two
                // separate unit-sphere samples times radius, so each lies between -radius and
                // radius.
                _ray = new Ray(transform.position + new Vector3(Random.insideUnitSphere.x * radius, radius, Random.insideUnitSphere.z * radius), Vector3.down);
                foundPosition = Physics.Raycast(_ray, out _hitInfo, Mathf.Infinity, hitLayers);

                if (foundPosition == false)
                {
                    if (ifFailSpawnKeepTrying == false)
                    {
                        return;
                    }
                }
                else
                {
                    if (_hitInfo.point.y < minHeightToSpawn)
                    {
                        foundPosition = false;

                        if (ifFailSpawnKeepTrying == false)
                        {
                            return;
                        }
                    }

                    foreach (Vector3 v3 in _previous)
                    {
                        if (Vector3.Distance(v3, _hitInfo.point) < minDistanceFromPrevious)
                        {
                            foundPosition = false;

                            if (ifFailSpawnKeepTrying == false)
                            {
                                return;
                            }
                        }
                    }
                }

                // Any rejection ends this frame without resetting the timer, so the search runs
                // again next frame until a point passes.
                if (foundPosition == false)
                {
                    return;
                }

                _count += 1;
            }

            int randomIndex = Random.Range(0, particleEffects.Length);

            var go = Instantiate(particleEffects[randomIndex], _hitInfo.point, Quaternion.identity, GameController.Instance.GetLevelParent());

            Destroy(go.gameObject, 10);

            _effectWait = Random.Range(effectMinWaitTime, effectMaxWaitTime);
            _currentWaitTime = 0;

            // The index wraps before the point is stored. With previousCount 3, accepted points
            // fill slots 1, 2, 0, 1 and so on, so previousCount must be at least one.
            if (_count >= previousCount)
            {
                _count = 0;
            }

            _previous[_count] = _hitInfo.point;
        }
    }
}
