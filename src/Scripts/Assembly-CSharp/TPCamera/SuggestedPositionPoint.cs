/*
 * Serializable camera point with a radius point and radius, plus flags for whether rotation,
 * height and distance are affected.
 */
using System;
using UnityEngine;

namespace TPCamera
{
	[Serializable]
	public class SuggestedPositionPoint
	{
		public Transform cameraPoint;

		public Transform radiusPoint;

		public float radius;

		public bool effectRotation;

		public bool effectHeight;

		public bool effectDistance;
	}
}
