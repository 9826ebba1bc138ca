/*
 * Plays MasterAudio sounds on this object when a rigidbody's spin speed drops or rises sharply,
 * comparing the magnitude of its angular velocity with the value stored on the previous frame.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using DarkTonic.MasterAudio;

namespace TalneRex.FX
{
	public class PhysicsBasedSoundsAndFX : MonoBehaviour
	{
		public Rigidbody			targetRigidbody;

		public PoolNames.MasterAudioSound			quickStopRotationSoundGroup;
		[Tooltip("If the angular velocity slows down more than this delta in a frame, then the quickStopRotationSoundGroup will play.")]
		public float				_previousAngularVelocity;
		public float				quickStopDelta;

		public PoolNames.MasterAudioSound			quickStartRotationSoundGroup;
		[Tooltip("If the angular velocity speeds up more than this delta in a frame, then the quickStartRotationSoundGroup will play.")]
		public float				quickStartDelta;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update()
		{
			Vector3  angularVelocity  = targetRigidbody.angularVelocity;
			float	 magnitude		  = angularVelocity.magnitude;
			// With 5 last frame and 1 now the delta is -4, so a quickStopDelta of 3 plays the stop
			// sound. A threshold of zero or less turns its check off. The stored value starts at
			// zero, so a body that is already spinning can play the start sound on the first
			// frame.
			float	 velocityDelta	  = magnitude - _previousAngularVelocity;

			if(quickStopDelta > 0)
			{
				if(velocityDelta < -quickStopDelta)
				{
					MasterAudio.PlaySoundAndForget(quickStopRotationSoundGroup, gameObject);
				}
			}

			if (quickStartDelta > 0)
			{
				if (velocityDelta > quickStartDelta)
				{
					MasterAudio.PlaySoundAndForget(quickStartRotationSoundGroup, gameObject);
				}
			}

			_previousAngularVelocity = magnitude;
		}
	}
}
