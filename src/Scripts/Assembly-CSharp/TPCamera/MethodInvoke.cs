/*
 * Serializable record pairing a method name and a component with a float timer.
 */
using System;
using UnityEngine;

namespace TPCamera
{
	[Serializable]
	public class MethodInvoke
	{
		public string methodName;

		public float timer;

		public Component component;
	}
}
