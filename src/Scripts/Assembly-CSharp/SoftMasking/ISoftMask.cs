/*
 * Contract for a soft mask that reports whether it is alive and masking, hands out and takes back
 * replacement materials, and updates child transforms.
 */
using UnityEngine;
using SoftMasking;

namespace SoftMasking
{

	public interface ISoftMask
	{

		bool isAlive { get; }

		bool isMaskingEnabled { get; }

		Material GetReplacement(Material original);

		void ReleaseReplacement(Material replacement);

		void UpdateTransformChildren(Transform transform);
	}
}
