using System;
using UnityEngine;

namespace TalneRex.Data
{
	public enum ObjectState
	{
		Default,
		Destroyed,
	}

	// Whether the object is still there or destroyed, and the effect shown when it is destroyed.
	public partial class ObjectData
	{
		[Serializable]
		public class EffectData
		{
			public bool overrideDestroyEffect;
			public Color overrideDestroyEffectColor = Color.white;
			public PoolNames.PoolManagerObj overrideDestroyEffectName;
		}

		public ObjectState _state;
		public EffectData effectData = new EffectData();
	}
}
