using System;
using System.Collections;
using System.Reflection;
using TalneRex;
using TalneRex.Manager;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using IEnumerator = System.Collections.IEnumerator;

namespace TalneRex.Data
{
	[Serializable]
	public abstract class LinkData<T1, T2>
	{
		public  string FieldName => _fieldName;

		[SerializeField]
		public string _className;
		[SerializeField]
		public string _fieldName;
		[SerializeField]
		[Tooltip("The value we will use if the key is not yet add into game yet.")]
		public T1 _defaultValue;
		[SerializeField]
		public bool _verified;
		[SerializeField]
		public Vector3 _initPosition;
		public object _object;
		public FieldInfo _fieldInfo;
		public T2 _pairValue;
		public bool _readonly;
		
		public virtual bool IsValid => (_fieldInfo != null && _fieldInfo.FieldType == typeof(T2) || _object is PrefsData) && _pairValue != null;
		
		public virtual T1 Value
		{
			get
			{
				if (IsValid && _pairValue != null)
				{
					FieldInfo fieldInfo = _pairValue.GetType().GetField("value");
				
					if (fieldInfo != null)
					{
						return (T1)fieldInfo.GetValue(_pairValue);
					}
				}
				
				return _defaultValue;
			}
			set
			{
				if (_readonly) return;
				
				if (IsValid && _pairValue != null)
				{
					FieldInfo fieldInfo = _pairValue.GetType().GetField("value");
				
					if (fieldInfo != null)
					{
						fieldInfo.SetValue(_pairValue, value);
						return;
					}
				}
				
				_defaultValue = value;
			}
		}
		
		public virtual bool Init(bool inReadonly)
		{
			_readonly = inReadonly;
			// A link holding no object takes the part of the game's data that its class names.
			_object ??= _className switch { DataManager.LinkPrefsData => DataManager.Instance.PrefsData, DataManager.LinkWorldData => DataManager.Instance.WorldData,
				DataManager.LinkBossData => DataManager.Instance.BossData, _ => null };

			// The prefs keep their values by key rather than in fields.
			if (_object is PrefsData prefs)
			{
				object pair = typeof(T2) == typeof(PairBool) ? prefs.GetBool(FieldName, (bool)(object)_defaultValue)
					: typeof(T2) == typeof(PairInt) ? (object)prefs.GetInt(FieldName, (int)(object)_defaultValue)
					: prefs.GetFloat(FieldName, (float)(object)_defaultValue);
				_fieldInfo = null;
				_pairValue = (T2)pair;
				return IsValid;
			}

			if (_object == null) return false;

			FieldInfo fieldInfo = _object.GetType().GetField(FieldName, BindingFlags.NonPublic | BindingFlags.Instance);

			_fieldInfo = fieldInfo;
			
			if (fieldInfo != null && fieldInfo.FieldType == typeof(T2))
				_pairValue = (T2)fieldInfo.GetValue(_object);
			
			return IsValid;
		}

		public virtual void Reset()
		{
			_fieldInfo = null;
			_pairValue = default;
			_readonly = false;
		}
		
		public void DrawGizmos(Vector3 inObjectPosition)
		{
#if UNITY_EDITOR
			switch (_object)
			{
				case null:
					return;
				default:
				{
					Handles.color = Color.yellow;
					Handles.DrawLine(inObjectPosition, inObjectPosition + _initPosition);
					Handles.Label(inObjectPosition + (_initPosition * 0.98f), $"{_className}.{_fieldName} = {Value}", UseMyEditor.s_mapHeader);
					break;
				}
			}
#endif
		}
	}
}
