/*
 * Serializable bool value carried with Set and SetNewDefault flags.
 */
using System;

namespace TPCamera
{
	[Serializable]
	public class CCValueBool
	{
		public bool Value;

		public bool Set;

		public bool SetNewDefault;
	}
}
