using System;
using System.Collections.Generic;
using UnityEngine;

// What the bow's RangeLogic reads: the arrow it shoots, where from, the arrows it holds and the hand it is held in.
public partial class Range
{
    // The one holding the bow: its colliders (also a buffer for the aim overlap checks) are left out of the arrow's hits.
    [Serializable]
    public class Owner
    {
        public Collider[] colliders = new Collider[32];
    }

    // The arrows held for the bow, one per key.
    [Serializable]
    public class StoredAmmo
    {
        [Serializable]
        public class KeyValue
        {
            public string key;
            public Projectile value;
        }

        public List<KeyValue> keyValues = new List<KeyValue>();

        public int count => keyValues.Count;

        public void AddItem(Projectile inProjectile)
        {
            KeyValue keyValue = keyValues.Find(k => k.value == inProjectile);
            if (keyValue == null)
                keyValues.Add(new KeyValue { key = inProjectile.name, value = inProjectile });
        }
    }

    [Header("Arrows")]
    [Tooltip("The arrow this bow shoots")]
    public Projectile projectilePrefab;
    public Owner ownerComponent = new Owner();
    public Actor ownerIdentity;
    public Weapon storedWeapon = new Weapon();
    public StoredAmmo storedAmmo = new StoredAmmo();
    public Transform rightHandNockedTransform;
    public Transform leftHandNockedTransform;
    public int _ammoCount;
    public bool _weaponActive;
    public bool _weaponActiveRightHand;
    public string _sceneRefID;
    [Tooltip("The object woken with the bow, holding its animation audio")]
    public GameObject awakeObject;
    public OSA.AnimationAudioBehaviour animAudio;
    public float nextPrimaryPlayTime;
    public int _focusPriority;
    public bool _nocked;

    // The arrow leaves from the nock point.
    public Transform ProjectileSpawn => arrowNockPoint;

    public void UpdateAmmoCounter(int inCount)
    {
        _ammoCount = inCount;
    }

    public void SetWeaponActive(bool inActive, bool inRightHand)
    {
        _weaponActive = inActive;
        _weaponActiveRightHand = inRightHand;
    }

    public void OnInventoryChange(TalneRex.Data.PlayerData inPlayerData, TalneRex.Data.InventoryTabType inTab)
    {
        UpdateAmmoCounter(storedAmmo.count);
    }
}
