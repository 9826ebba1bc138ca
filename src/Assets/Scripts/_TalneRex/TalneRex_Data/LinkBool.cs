/*
 * Links a bool to a PairBool field that is found by reflection on the target object. It can invert
 * the value it reports and tells listeners when the value changes. Init must run before listeners
 * can hear changes made on the pair itself.
 */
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
			// Compares the value as reported, before and after, but stores it without inversion.
			// With inversion on and a stored false, setting true stores true, the reported value
			// becomes false, and listeners fire.
			set { bool old = Value; base.Value = value; if (Value != old) _onChange?.Invoke(); }
		}

		// Listeners hear each change of the linked value, made here or on the saved pair.
		[NonSerialized] Action _onChange;
		public void AddListener(Action inListener) { _onChange += inListener; }
		public void RemoveListener(Action inListener) { _onChange -= inListener; }
		void OnPairChange(bool inValue) { _onChange?.Invoke(); }
		
		[Tooltip("We want to invert the value we got")]
		public bool invertGetValue;
		
		public override bool Init(bool inReadonly)
		{
			bool result = base.Init(inReadonly);
			
			FieldInfo fieldInfo = _object.GetType().GetField(FieldName, BindingFlags.NonPublic | BindingFlags.Instance);
			
			if (fieldInfo != null && fieldInfo.FieldType == typeof(PairBool))
				_pairValue = (PairBool)fieldInfo.GetValue(_object);
			// Unsubscribing first keeps repeated Init calls from registering the handler twice.
			if (_pairValue != null) { _pairValue.onValueChange -= OnPairChange; _pairValue.onValueChange += OnPairChange; }

			return result;
		}
	}
}
