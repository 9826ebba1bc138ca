/*
 * Represents a projectile as inventory item data: it reports the projectile tab and static data
 * type and keeps typed references to its static record and its world item. ResetRecord and
 * ResetItem fill these through an as cast, so a value of another type leaves the field null.
 * Leaving range destroys it. Destroy calls the base, hands the object to GameManager.ConvertObject
 * if it still carries a convert tag, and removes the game object unless told not to.
 */
using System.Runtime.CompilerServices;
namespace TalneRex.Data
{
    public class ProjectileData : ItemData
    {
        public SRProjectile _sdRecord;
        public Projectile _item;
        // The equipment slot of the weapon that shoots the projectile.
        public EquipLocationType parentEquipmentSlot;

        public override InventoryTabType InventoryTab
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return InventoryTabType.Projectile;
            }
        }
        public override StaticDataType StaticDataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return StaticDataType.Projectile;
            }
        }

        public SRProjectile.ProjectileType ProjectileType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Reads the record directly, so it throws if no SRProjectile record has been set.
                return _sdRecord.projectileType;
            }
        }
        public SRProjectile SDRecord
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _sdRecord;
            }
        }
        public Projectile Item
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _item;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResetRecord(SRItem inRecord)
        {
            _sdRecord = inRecord as SRProjectile;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResetItem(Item inItem)
        {
            _item = inItem as Projectile;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnExitInRange()
        {
            // Uses the default argument, so the game object is removed as well.
            Destroy();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Destroy(bool inIncludeGameObject=true)
        {
            // Returns early once IsDestroy reports true, so a repeated call does nothing.
            if (IsDestroy)
            {
                return;
            }
            base.Destroy();
            if (_tag != GameDefines.InvalidConvertTag)
            {
                GameManager.Instance.ConvertObject(_tag, this, GameData.CR.InfoWarning.text_world_object_convert_not_found);
                // Resetting the tag keeps the conversion from running a second time.
                _tag = GameDefines.InvalidConvertTag;
            }
            if (inIncludeGameObject)
            {
                DestroyGameObject();
            }
        }
    }
}
