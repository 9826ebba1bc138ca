/*
 * Serializable Transform setting that also carries a SceneReference string alongside its Set and
 * SetNewDefault flags.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TPCamera
{
	[Serializable]
	public class CCValueTransform
	{
		public Transform Value;

		public string SceneReference;

		public bool Set;

		public bool SetNewDefault;
	}
}
