using UnityEngine;

namespace TPCamera
{
	// A unit that a camera controller locks on to; init is set once the unit has arrived and the lock begins.
	public class UnitLockOn : MonoBehaviour
	{
		public bool init;
	}
}
