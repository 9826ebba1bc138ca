/*
 * Links a float to a PairFloat field that is found by reflection on the target object, and falls
 * back to a default until that pair is found.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace TalneRex.Data
{
	[Serializable]
	public class LinkFloat : LinkData<float, PairFloat>
	{
		public override float Value
		{
			get => _pairValue != null ? _pairValue.value : _defaultValue;
			set
			{
				// Writes are dropped in read-only mode; otherwise the value goes to the base and
				// to the pair.
				if (_readonly) return;
				
				base.Value = value;
				
				if (_pairValue != null)
					_pairValue.value = value;
			}
		}

		public override bool Init(bool inReadonly)
		{
			bool result = base.Init(inReadonly);
			
			// Only non-public instance fields with the exact PairFloat type are linked.
			FieldInfo fieldInfo = _object.GetType().GetField(FieldName, BindingFlags.NonPublic | BindingFlags.Instance);
			
			if (fieldInfo != null && fieldInfo.FieldType == typeof(PairFloat))
				_pairValue = (PairFloat)fieldInfo.GetValue(_object);

			return result;
		}
	}
}
