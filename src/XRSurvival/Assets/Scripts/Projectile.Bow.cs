using System.Collections.Generic;
using TalneRex.Data;
using UnityEngine;

// The arrow as the bow and the quiver use it: fired, nocked, held in the quiver.
public partial class Projectile
{
    [Tooltip("The speed the arrow leaves the bow with")]
    public float fireForce = 40f;

    public Actor ownerIdentity;
    public List<Collider> _excludedColliders = new List<Collider>();
    public bool onDestroyRemoveItem = true;
    public ItemData _equipmentData;

    // The colliders of the one shooting are never hit by the arrow.
    public void ExcludeCollisions(Collider[] inColliders)
    {
        _excludedColliders.Clear();
        foreach (Collider collider in inColliders)
        {
            if (collider != null)
                _excludedColliders.Add(collider);
        }
    }

    // Fired from the bow: the arrow leaves from where it was spawned, along its forward.
    public void OnFire()
    {
        Vector3 position = _cacheTransform.position;
        Quaternion rotation = _cacheTransform.rotation;
        ResetProjectile(false);
        ShootProjectile(rotation * Vector3.forward * fireForce, overrideArrowDamage);
        // Shooting seats a nocked arrow on its nock; a spawned arrow stays where it was spawned.
        _cacheTransform.SetPositionAndRotation(position, rotation);
        _fireLocation = _lastPosition = position;
    }

    // A nocked arrow shows its parts; put away, they hide again.
    public void ToggleArrowWork(bool inWork)
    {
        foreach (GameObject go in hideInQuiver)
            go.SetActive(inWork);
    }

    // The arrow shown in the quiver stands for the equipped item.
    public void OnEquipmentResetData(ItemData inData, bool inInQuiver)
    {
        _equipmentData = inData;
        foreach (GameObject go in hideInQuiver)
            go.SetActive(!inInQuiver);
    }
}
