/*
 * Holds inspector settings for jumping back from a climb: a joystick angle, backward and upward
 * speeds, a slope limit, a rotation speed and a sound. Fields without tooltips hold working
 * values. Every numeric setting is zero until set.
 */
using UnityEngine;

public class ClimbJumpBackBehavior : FSMBehavior
{
	[Tooltip("When the angle between down and the joystick direction less than this we consider is able to climb jump back")]
	public float climbJumpBackJoystickDownAngle;
	[Tooltip("The initial jump backward speed. Bigger means jump back farther")]
	public float jumpBackwardSpeed;
	[Tooltip("The initial jump up speed. Bigger means jump higher")]
	public float jumpUpSpeed;
	[Tooltip("What's the slope limit can continue jump forward")]
	public float jumpSlopeLimit;
	[Tooltip("The rotation from climb to jump back")]
	public float rotationSpeed;
	public PoolNames.MasterAudioSound climbJumpSound;
	public Player _player;
	public float _enterNormalizedTime;
	public float _originalSlopeLimit;
	public Quaternion _finalRotation;
	public bool _setFinal;
}
