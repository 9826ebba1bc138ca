using System;
using System.Reflection;
using UnityEngine;

namespace TalneRex.Data
{
	[Serializable]
	public class LinkBool : LinkData<bool, PairBool>
	{
		public override bool Value
		{
			get => invertGetValue ? !base.Value : base.Value;
			set => base.Value = value;
		}
		
		[Tooltip("We want to invert the value we got")]
		public bool invertGetValue;
		
		public override bool Init(bool inReadonly)
		{
			bool result = base.Init(inReadonly);
			
			FieldInfo fieldInfo = _object.GetType().GetField(FieldName, BindingFlags.NonPublic | BindingFlags.Instance);
			
			if (fieldInfo != null && fieldInfo.FieldType == typeof(PairBool))
				_pairValue = (PairBool)fieldInfo.GetValue(_object);

			return result;
		}
	}
}
