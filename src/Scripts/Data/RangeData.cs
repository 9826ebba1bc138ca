/*
 * Represents a ranged weapon as inventory item data, holding its static record, its world item and
 * the slot index of the projectiles it uses. ResetRecord and ResetItem call the base first and
 * then keep typed copies through an as cast. Repair spends one compatible projectile from the
 * player's counts to restore the weapon's maximum health from its record. With no projectile left,
 * it posts a notification and changes nothing. Destroy follows the same steps as the other item
 * data: base, convert tag, then the game object.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
namespace TalneRex.Data
{
    public class RangeData : ItemData
    {
        public const EquipLocationType EquipLocation = EquipLocationType.Range;
        public SRRange _sdRecord;
        public RangedWeapon _item;
        // The place in the resource tab of the projectiles the weapon shoots.
        public int _projectileSlotIndex;
        public int ProjectileSlotIndex { get { return _projectileSlotIndex; } set { _projectileSlotIndex = value; } }

        public override InventoryTabType InventoryTab
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return InventoryTabType.Range;
            }
        }
        public override StaticDataType StaticDataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return StaticDataType.Range;
            }
        }
        public SRRange SDRecord
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _sdRecord;
            }
        }
        public RangedWeapon Item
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
            base.ResetRecord(inRecord);
            _sdRecord = inRecord as SRRange;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResetItem(Item inItem)
        {
            base.ResetItem(inItem);
            _item = inItem as RangedWeapon;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Repair()
        {
            int tmp;
            NotificationQueue.Message message;
            // The record's projectile type index picks the entry in the player's count array.
            tmp = DataHandler.Instance.PlayerData.compatibleProjectileCounts[_sdRecord._projectileTypeIndex];
            // A count of 3 becomes 2 and the repair goes on; a count of 0 posts the message and
            // skips the repair entirely.
            if (tmp > 0)
            {
                DataHandler.Instance.PlayerData.compatibleProjectileCounts[_sdRecord._projectileTypeIndex] = tmp - 1;
            }
            else
            {
                message.cause = NotificationQueue.Message.Cause.Quest;
                message.times = NotificationQueue.Message.Times.Once;
                message.textureName = NotificationQueueUI.CurrencyTextureName;
                // The title is the no-ammo text, a colon and line break, then the weapon's display
                // name.
                message.title = GameData.CR.InfoWarning.location_description_no_ammo + ":\n" + _sdRecord.displayName;
                message.connectionTitle = GameData.CR.Menu.notification_inventory;
                // Gives the notification a link into the inventory menu.
                message.connectionCallback = NotificationQueue.Get().menu.MenuOn_Inventory;
                NotificationQueue.Get().Add(message);
                return;
            }
            // Maximum health is reset from the record rather than added to, and current health is
            // not touched here.
            _item._maximumHealth = _sdRecord._maximumHealth;
            if (DataHandler.Instance.PlayerData.HasOneTimeCondition(OneTimeConditionType.RangedHealth))
            {
                // Doubled after the reset, so repeats do not compound: a record value of 100 gives
                // 200 on every repair.
                _item._maximumHealth *= 2f;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Destroy(bool inIncludeGameObject=true)
        {
            // Returns early once IsDestroy reports true, so a repeated call neither converts the
            // tag again nor removes the game object again.
            if (IsDestroy)
            {
                return;
            }
            base.Destroy();
            if (_tag != GameDefines.InvalidConvertTag)
            {
                GameManager.Instance.ConvertObject(_tag, this, GameData.CR.InfoWarning.text_world_object_convert_not_found);
                _tag = GameDefines.InvalidConvertTag;
            }
            if (inIncludeGameObject)
            {
                DestroyGameObject();
            }
        }
    }
}
