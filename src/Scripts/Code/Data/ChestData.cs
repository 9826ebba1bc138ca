/*
 * Chest-specific data on top of the item base. It reports the Chest static type, lazily fetches
 * its SRChest record by Id and carries interaction state; both reset overrides only forward to the
 * base.
 */
using UnityEngine.Animations;
using System.Runtime.CompilerServices;
using TalneRex.Manager;
using UnityEngine;
using DarkTonic.MasterAudio;

namespace TalneRex.Data
{
	public class ChestData : ItemData
	{
		#region Public
		public override StaticDataType StaticDataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return StaticDataType.Chest; }
		}

		public SRChest SDRecord
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Cached after the first lookup; keyed by Id, unlike the character record, which
				// uses StaticID.
				if (_sdRecord == null)
				{
					_sdRecord = StaticDataManager.GetItemData<SRChest>(Id);
				}

				return _sdRecord;
			}
		}

		public Chest Item { [MethodImpl(MethodImplOptions.NoInlining)] get { return _item; } }
		#endregion

		#region Public Function
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ResetRecord(SRItem inRecord)
		{
			base.ResetRecord(inRecord);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ResetItem(Item inItem)
		{
			base.ResetItem(inItem);
		}
		#endregion

		#region Private Serilize
		public SRChest _sdRecord;
		public bool interacted;
		public int openCount;
		#endregion
		
		#region Private Non Serilize
		public Chest _item;
		#endregion
	}
}
