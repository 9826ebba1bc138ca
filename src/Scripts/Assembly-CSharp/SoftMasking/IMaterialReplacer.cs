/*
 * Contract for objects that swap one Material for another, exposing an integer order.
 */
using UnityEngine;
using SoftMasking;

namespace SoftMasking
{

	public interface IMaterialReplacer
	{

		int order { get; }

		Material Replace(Material material);
	}
}
