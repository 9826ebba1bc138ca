/*
 * Centralises per-material item feedback and pick-up markers. Collision, damage and destroy calls
 * look up the first ItemMaterial in itemMaterials whose type matches. They choose a small, medium
 * or large sound from the impact amount and start a mesh effect on the item's AssignableMesh,
 * while the durability and mass lookups fall back to 1 when a material is missing. Pick-up markers
 * are particles created per registered item or transform and kept in two dictionaries. They are
 * shown or hidden together, and each pass purges entries whose keys have become null.
 */
using TalneRex.Data;
using TalneRex.Manager;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ItemSystemManager : AbstractGameManager
{
    public const float DurabilityAlertThreshold = 2f;
    /// <summary>
    /// Values are spaced in tens, with variants one above their base (Wood 10, TinyWood 11). Unity
    /// serialises enum fields by number, so renumbering changes what saved settings refer to.
    /// </summary>
    public enum MaterialType
    {
        None = 0,
        Wood = 10,
        TinyWood = 11,
        Metal = 20,
        DenseMetal = 21,
        HollowWood = 30,
        Food = 40,
        HeavyMetal = 50,
        Ice = 60,
        Tree = 70,
        Cloth = 80,
        Glass = 90,
        Bone = 100,
        Stone = 110,
    }

    public const float NoStarDamageMax = 5f;
    public const float OneStarDamageMax = 15f;
    public const float TwoStarDamageMax = 25f;
    public const float ThreeStarDamageMax = 35f;

    public const float CritDamageMultiplier = 4f;
    public const float CraftDurabilityBonus = 0f;
    public const float BedRestExRegen = 45;

    public float minimumMagnitudeForCollisionDamage;
    public float magnitudeToDurabilityMultiplier;
    public bool realisticFireStartSpread;

    [Serializable]
    public class ItemMaterial
    {
        public MaterialType type;

        public PoolNames.MasterAudioSound collisionLargeSound;
        public PoolNames.MasterAudioSound collisionMediumSound;
        public PoolNames.MasterAudioSound collisionSmallSound;
        public PoolNames.MasterAudioSound destroySound;

        public AssignableMeshEffect damageDestroyEffect;
        public AssignableMeshEffect damageEffect;

        [Tooltip("Multiplies the damage that items of this material take")]
        public float durabilityModifier = 1f;
        [Tooltip("How heavy items of this material are against attacks")]
        public float mass = 1f;
    }

    #region Sound and FX
    /// <summary>
    /// An impact amount must be at least smallThreshold to pick a sound; the bands in PlaySound
    /// assume small &lt;= medium &lt;= large.
    /// </summary>
    [Header("Sound Thresholds")]
    public float largeThreshold;
    public float mediumThreshold;
    public float smallThreshold;

    public ItemMaterial[] itemMaterials;

    [Range(0f, 1f)]
    public float snowDepthForSounds;
    public PoolNames.MasterAudioSound snowCollisionLargeSound;
    public PoolNames.MasterAudioSound snowCollisionMediumSound;
    public PoolNames.MasterAudioSound snowCollisionSmallSound;
    public PoolNames.MasterAudioSound equippableDestroySound;

    [Header("Equippable Weapon Destroy Effect")]
    public AssignableMeshEffect equippableDestroyEffect;

    [Header("Slow Time On Hit Effect")]
    public AnimationCurve slowTimeOnHitCurve;
    public float slowTimeOnHitTime;
    #endregion Sound and FX

    public static ItemSystemManager _inst;
    public bool _available;

    public static bool Available
    {
        get
        {
            return _inst != null && _inst._available;
        }
    }

    public static ItemSystemManager Inst
    {
        get { return _inst; }
    }

    // The items' and the actors' receivers on fire: the fire system's active fires.
    public List<TalneRex.Objects.FireSystemReceiver> objectsOnFire => FireSystemManager.Inst.ActiveFireSystem;
    public List<TalneRex.Objects.FireSystemReceiver> actorsOnFire => FireSystemManager.Inst.ActiveFireSystem;

    #region Pick Up
    [Header("Pick Up")]
    public PoolNames.PoolManagerObj pickUpNotificationParticle;

    public class PickUpNotifications
    {
        public Transform particleTransform;
        public float heightOffset;
    }
    #endregion Pick Up

    /// <summary>
    /// Sets the instance, waits a frame, then marks the manager available and creates the pick-up
    /// dictionaries and scratch lists. Registering markers before this throws on the null
    /// dictionaries.
    /// </summary>
    public override IEnumerator Init()
    {
        _inst = this;
        yield return null;

        _inst._available = true;

        _onGroundPickUpNotifications = new Dictionary<ItemData, Transform>();
        _pickUpNotifications = new Dictionary<Transform, PickUpNotifications>();

        _tempRemove = new List<ItemData>();
        _tempTransform = new List<Transform>();
    }

    #region Impact
    public RaycastHit _hitInfo;
    public float _snowDepth;
    public GroundSurfaceType _groundSurfaceType;

    /// <summary>
    /// Plays the first matching material's collision sound for the impact amount; None or an
    /// unlisted type plays nothing.
    /// </summary>
    public void PlayMaterialSound(MaterialType type, Transform itemTransform, float amount)
    {
        if (type == MaterialType.None)
        {
            return;
        }

        foreach (ItemMaterial im in itemMaterials)
        {
            if (im.type == type)
            {
                PlaySound(amount, itemTransform, im.collisionSmallSound, im.collisionMediumSound, im.collisionLargeSound);
                break;
            }
        }
    }

    /// <summary>
    /// Picks one of three sounds by amount. Example with thresholds 1, 5 and 10: 0.5 plays nothing,
    /// 1 to 5 play small, 7 plays medium, and 10 or more play large.
    /// </summary>
    public void PlaySound(float amount, Transform itemTransform, PoolNames.MasterAudioSound small, PoolNames.MasterAudioSound med, PoolNames.MasterAudioSound large)
    {
        // A missing small sound silences the material at every amount, even when medium and large
        // sounds are set.
        if (small == PoolNames.MasterAudioSound.MAS_None)
        {
            return;
        }

        if (amount >= smallThreshold && amount <= mediumThreshold)
        {
            small.PlaySoundAndForget(itemTransform.position);
        }
        else if (amount > mediumThreshold && amount < largeThreshold)
        {
            med.PlaySoundAndForget(itemTransform.position);
        }
        else if (amount >= largeThreshold)
        {
            large.PlaySoundAndForget(itemTransform.position);
        }
    }

    /// <summary>
    /// Damage reuses the material's small collision sound and starts its damageEffect at the hit
    /// point and angles on the item's mesh.
    /// </summary>
    public void EffectFromDamage(MaterialType type, Transform itemTransform, AssignableMesh assignableMesh, bool playSound = true, Vector3 hitPoint = default(Vector3), Vector3 hitEulerAngles = default(Vector3))
    {
        if (type == MaterialType.None)
        {
            return;
        }

        foreach (ItemMaterial im in itemMaterials)
        {
            if (im.type == type)
            {
                DamageAndDestroyEffects(im.collisionSmallSound, itemTransform, im.damageEffect, assignableMesh, playSound, hitPoint, hitEulerAngles);
                break;
            }
        }
    }

    /// <summary>
    /// Runs the material's destroy sound and effect, then the shared equippable ones for equippable
    /// items, so both sets can run for one item.
    /// </summary>
    public void DestroyFromDamage(MaterialType type, Transform itemTransform, AssignableMesh assignableMesh, bool isEquippable, bool playSound = true)
    {
        if (type != MaterialType.None)
        {
            foreach (ItemMaterial im in itemMaterials)
            {
                if (im.type == type)
                {
                    DamageAndDestroyEffects(im.destroySound, itemTransform, im.damageDestroyEffect, assignableMesh, playSound);
                    break;
                }
            }
        }

        // With playSound false, the equippable sound and its mesh effect are both skipped, while
        // the material's effect above still runs.
        if (isEquippable && playSound)
        {
            DamageAndDestroyEffects(equippableDestroySound, itemTransform, equippableDestroyEffect, assignableMesh, playSound);
        }
    }

    public void DamageAndDestroyEffects(PoolNames.MasterAudioSound mas, Transform trans, AssignableMeshEffect inAme, AssignableMesh am, bool playSound, Vector3 hitPoint = default(Vector3), Vector3 hitEulerAngles = default(Vector3))
    {
        // Without a sound there is no effect either, because this return happens before the mesh
        // effect is looked up.
        if (mas == PoolNames.MasterAudioSound.MAS_None)
        {
            return;
        }

        if (playSound)
        {
            mas.PlaySoundAndForget(trans.position);
        }

        if (am == null)
        {
            return;
        }

        // AssignableMesheffects and DisableOnDestroy are parallel lists: the index of the first
        // matching effect selects the entry passed to OnEffectStart, so the two lists must stay
        // aligned.
        for (int i = 0; i < am.AssignableMesheffects.Count; i++)
        {
            if (inAme == am.AssignableMesheffects[i])
            {
                am.OnEffectStart(am.DisableOnDestroy[i], hitPoint, hitEulerAngles);
                break;
            }
        }
    }
    /// <summary>
    /// Linear search that returns the first entry of the type, or null when there is none or no
    /// list is set.
    /// </summary>
    public ItemMaterial FindMaterial(MaterialType type)
    {
        if (itemMaterials != null)
        {
            foreach (ItemMaterial im in itemMaterials)
            {
                if (im.type == type)
                {
                    return im;
                }
            }
        }

        return null;
    }

    public float GetDurabilityModifer(MaterialType type)
    {
        ItemMaterial im = FindMaterial(type);
        return im != null ? im.durabilityModifier : 1f;
    }

    public float GetItemMass(MaterialType type)
    {
        ItemMaterial im = FindMaterial(type);
        // Missing materials and non-positive masses both give 1; for example, mass 0 or -2 returns
        // 1.
        return im != null && im.mass > 0f ? im.mass : 1f;
    }
    #endregion Impact

    #region Pick Up
    public Dictionary<ItemData, Transform> _onGroundPickUpNotifications;
    public Dictionary<Transform, PickUpNotifications> _pickUpNotifications;

    /// <summary>
    /// Gives an item one marker particle, parented to the item at its local origin; registering the
    /// same item again does nothing.
    /// </summary>
    public void RegisterOnGroundInteractableItem(ItemData inData)
    {
        if(_onGroundPickUpNotifications.ContainsKey(inData) == false)
        {
            Transform newParticle = Instantiate(pickUpNotificationParticle.transform, Vector3.zero, Quaternion.identity);
            newParticle.SetParent(inData.Item.transform);
            newParticle.localPosition = Vector3.zero;
            newParticle.localRotation = Quaternion.identity;
            _onGroundPickUpNotifications.Add(inData, newParticle);
        }
    }

    /// <summary>
    /// Transform-keyed markers are not parented; ShowPickupNotifications places them heightOffset
    /// above the transform each time it runs.
    /// </summary>
    public void RegisterOnGroundInteractableItem(Transform inTransform, float inHeightOffset)
    {
        if (_pickUpNotifications.ContainsKey(inTransform) == false)
        {
            Transform newParticle = Instantiate(pickUpNotificationParticle.transform, Vector3.zero, Quaternion.identity);
            newParticle.localPosition = Vector3.zero;
            newParticle.localRotation = Quaternion.identity;
            _pickUpNotifications.Add(inTransform, new PickUpNotifications { particleTransform = newParticle, heightOffset = inHeightOffset });
        }
    }

    /// <summary>
    /// The marker is deactivated and moved under this manager instead of being destroyed, so it no
    /// longer follows or gets destroyed with the item.
    /// </summary>
    public void UnRegisterOnGroundInteractableItem(ItemData inData)
    {
        if (_onGroundPickUpNotifications.ContainsKey(inData) == true)
        {
            _onGroundPickUpNotifications[inData].gameObject.SetActive(false);
            _onGroundPickUpNotifications[inData].SetParent(transform);
            _onGroundPickUpNotifications.Remove(inData);
        }
    }

    public void UnRegisterOnGroundInteractableItem(Transform inTransform)
    {
        if (_pickUpNotifications.ContainsKey(inTransform) == true)
        {
            _pickUpNotifications[inTransform].particleTransform.gameObject.SetActive(false);
            _pickUpNotifications[inTransform].particleTransform.SetParent(transform);
            _pickUpNotifications.Remove(inTransform);
        }
    }

    public List<ItemData> _tempRemove;

    /// <summary>
    /// Hides every marker, after first refreshing the item markers' positions. Keys that compare
    /// equal to null, as destroyed Unity objects do, are collected and purged afterwards.
    /// </summary>
    public void HidePickupNotifications()
    {
        _tempRemove.Clear();

        foreach (KeyValuePair<ItemData, Transform> kv in _onGroundPickUpNotifications)
        {
            if (kv.Key == null)
            {
                _tempRemove.Add(kv.Key);
                continue;
            }

            kv.Value.position = kv.Key.Item.CacheCollider.bounds.max;
            kv.Value.gameObject.SetActive(false);
        }

        // Removal waits for this second loop because changing a Dictionary while enumerating it
        // throws InvalidOperationException.
        foreach (ItemData d in _tempRemove)
        {
            if (_onGroundPickUpNotifications.ContainsKey(d))
            {
                _onGroundPickUpNotifications[d].gameObject.SetActive(false);
                _onGroundPickUpNotifications[d].SetParent(transform);
                _onGroundPickUpNotifications.Remove(d);
            }
        }

        // Transform-keyed markers get the same hide-then-purge treatment.
        _tempTransform.Clear();

        foreach (KeyValuePair<Transform, PickUpNotifications> kv in _pickUpNotifications)
        {
            if (kv.Key == null)
            {
                _tempTransform.Add(kv.Key);
                continue;
            }

            kv.Value.particleTransform.gameObject.SetActive(false);
        }

        foreach (Transform t in _tempTransform)
        {
            if (_pickUpNotifications.ContainsKey(t))
            {
                _pickUpNotifications[t].particleTransform.gameObject.SetActive(false);
                _pickUpNotifications[t].particleTransform.SetParent(transform);
                _pickUpNotifications.Remove(t);
            }
        }
    }

    public List<Transform> _tempTransform;

    /// <summary>
    /// Shows every live marker after moving it into place; null keys are purged as in
    /// HidePickupNotifications.
    /// </summary>
    public void ShowPickupNotifications()
    {
        _tempRemove.Clear();

        foreach (KeyValuePair<ItemData, Transform> kv in _onGroundPickUpNotifications)
        {
            if (kv.Key == null)
            {
                _tempRemove.Add(kv.Key);
                continue;
            }

            // Item markers sit at the max corner of the item's collider bounds; for example,
            // centre (0,1,0) with extents (0.5,0.5,0.5) gives (0.5,1.5,0.5).
            kv.Value.position = kv.Key.Item.CacheCollider.bounds.max;
            kv.Value.gameObject.SetActive(true);
        }

        foreach (ItemData d in _tempRemove)
        {
            if (_onGroundPickUpNotifications.ContainsKey(d))
            {
                _onGroundPickUpNotifications[d].gameObject.SetActive(false);
                _onGroundPickUpNotifications[d].SetParent(transform);
                _onGroundPickUpNotifications.Remove(d);
            }
        }
        _tempTransform.Clear();

        foreach (KeyValuePair<Transform, PickUpNotifications> kv in _pickUpNotifications)
        {
            if (kv.Key == null)
            {
                _tempTransform.Add(kv.Key);
                continue;
            }

            // Transform markers sit heightOffset world units straight above the transform; for
            // example, a transform at (2,0,3) with offset 1.5 gives (2,1.5,3).
            kv.Value.particleTransform.position = kv.Key.position + (Vector3.up * kv.Value.heightOffset);

            // A forge item that is respawning keeps its marker hidden, even during a show pass.
            if(kv.Key.GetComponent<TetherableForgeItem>() != null && kv.Key.GetComponent<TetherableForgeItem>()._isRespawning == true)
            {
                kv.Value.particleTransform.gameObject.SetActive(false);
                continue;
            }

            kv.Value.particleTransform.gameObject.SetActive(true);
        }

        foreach (Transform t in _tempTransform)
        {
            if (_pickUpNotifications.ContainsKey(t))
            {
                _pickUpNotifications[t].particleTransform.gameObject.SetActive(false);
                _pickUpNotifications[t].particleTransform.SetParent(transform);
                _pickUpNotifications.Remove(t);
            }
        }
    }
    #endregion Pick Up
    public void Update()
    {
    }
}
