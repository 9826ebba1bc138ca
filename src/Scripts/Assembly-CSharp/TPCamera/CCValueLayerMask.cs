/*
 * Serializable LayerMask value carried with Set and SetNewDefault flags.
 */
using System;
using UnityEngine;

namespace TPCamera
{
	[Serializable]
	public class CCValueLayerMask
	{
		public LayerMask Value;

		public bool Set;

		public bool SetNewDefault;
	}
}
