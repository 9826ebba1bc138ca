/*
 * Moves this transform along a CurvySpline each frame by advancing _tf in the Dir direction, then
 * turns it toward the spline orientation. Update takes the speed from speed, from root motion
 * measured in OnAnimatorMove times rootMotionSpeedScale, from a facing-angle factor, or from an
 * AnimationCurve, and hands it to ProcessSpline. After moving, a connection at the current TF can
 * move the follower onto another spline unless its tags contain checkPassedConnection.
 * PerformRotation runs last, while SyncPosAndRot snaps position and rotation directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SplineFollower : MonoBehaviour
{
	public CurvySpline spline;

	[Tooltip("What to do if we reach the spline's end?")]
	public CurvyClamping clamping;

	[Tooltip("Rotate to match orientation?")]
	public bool setOrientation;

	[Tooltip("Override the rotation completely, don't use the spline rotation.")]
	public bool useOverrideRotation;

	/// <summary>
	/// Euler angles applied on top of the spline transform's rotation when useOverrideRotation is
	/// set, replacing the spline orientation.
	/// </summary>
	public Vector3 overrideRotation;

	[Tooltip("Offset kept by what rides the spline; the phoenix eases its downward speed in z")]
	public Vector3 offset;

	public float postRollDegree;

	[Tooltip("Rotation speed in degree")] public float rotationSpeed;

	[Tooltip("use cached values?")]
	public bool fastInterpolation;

	[Tooltip("move at a constant speed regardless of segment length?")]
	public bool moveByWorldUnits;

	[Tooltip("the starting position")]
	[InspectorButton("Use This Location", "InitPosAndRot", 200f, false)]
	public float initialF;

	[Tooltip("We want to use root motion speed instead of spped of this spline follower")]
	public bool moveWithRootMotionSpeed;

	[Tooltip("We use the current root motion speed multiple this value as our moving speed on the spline")]
	public float rootMotionSpeedScale;

	[Tooltip("the moving speed (meters/second), either in F or world units (depending on MoveByWorldUnits)")]
	public float speed;

	[Tooltip("The tag we use to choose the connection spline")]
	public string[] connectionTags;

	[Tooltip("minimum number of tags that must match to use a connection")]
	public int minTagMatches;

	public bool forward;

	[Tooltip("If true slerp will be used instead of rotatetowards for rotations.")]
	public bool slerpRotations;

	[Header("Speed Scaling Based On Angle")]
	[Tooltip("Change the speed of the object based on its facing angle. Facing down speed up, facing up slow down.")]
	public bool scaleSpeedByAngle = false;

	public float maxSpeed;
	public float minSpeed;
	public float speedAccelDecel;

	[Header("Speed Based On Animation Curve")]
	public bool _playSpeedBasedOnAnimationCurve;
	/// <summary>
	/// Turning this on records the start time and resets the play count; turning it off returns the
	/// scaled speed to the base speed.
	/// </summary>
	public bool PlaySpeedBasedOnAnimationCurve
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _playSpeedBasedOnAnimationCurve;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			if (value != _playSpeedBasedOnAnimationCurve)
			{
				_playSpeedBasedOnAnimationCurve = value;

				if (_playSpeedBasedOnAnimationCurve)
				{
					_curvePlayTime = Time.time;
					_numberOfTimesCurvePlayed = 0;
				}
				else
				{
					_playSpeedBasedOnAnimationCurve = false;
					_scaledSpeed = speed;
				}
			}
		}
	}

	[Tooltip("The index of the AnimationCurve to use")]
	public int speedCurveIndex = 0;

	[Serializable]
	public class AnimatedCurve
	{
		[Tooltip("A name to give the curve, purely for organizational purposes.")]
		public string name;

		[Tooltip("Y Axis is speed, X Axis is time in seconds.")]
		public AnimationCurve curve;

		[Tooltip("If set to true the curve x axis will be treated as relative position on the current spline, not time. So the begining of the curve is the begining of the spline, end of the curve is the end of the spline.")]
		public bool playBasedOnRelativePosition = false;

		[Tooltip("The number of times to move based on this AnimationCurve before switching back to normal movement. -1 = forever, 1 = play once, 2 = play twice, etc...")]
		public int curvePlayNumberOfTimes;

		[Tooltip("If set to true the speed will smoothly blend into the AnimationCurves speed, and the animation curve speed will be lerped. This will smooth things out, but could be unwanted with precise movement.")]
		public bool lerpCurveSpeed = false;

		[Tooltip("How fast to lerp the speed to the AnimationCurve speed. Higher is faster.")]
		public float lerpSpeedSpeed;

		[HideInInspector]
		public CurvySpline startSpline;
	}

	public AnimatedCurve[] curves;
	public float _curvePlayTime;
	public int _numberOfTimesCurvePlayed;

	public float TF
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _tf;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_tf = value;
		}
	}

	/// <summary>
	/// Maps forward to 1 or -1. Setting it uses only the sign, and since Mathf.Sign returns 1 for
	/// zero, any non-negative value means forward.
	/// </summary>
	public int Dir
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return forward ? 1 : -1;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			float num = Mathf.Sign(value);
			if (forward && num < 0f || !forward && num > 0)
			{
				forward = !forward;
			}
		}
	}

	public float RootMotionSpeed
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _rootMotionSpeed;
		}
	}

	/// <summary>
	/// Tag that blocks switching; null turns connection switching off entirely.
	/// </summary>
	public string checkPassedConnection;
	/// <summary>
	/// Position parameter along the spline, advanced by ProcessSpline and clamped using the
	/// clamping mode.
	/// </summary>
	public float _tf;
	public float _rootMotionSpeed;
	public Transform _cachrForm;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnEnable()
	{
		// Every enable and every disable flips the direction, so a disable followed by an enable
		// leaves it as it was.
		forward = !forward;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnDisable()
	{
		forward = !forward;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		_animator = GetComponentInChildren<Animator>();
		_cachrForm = transform;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator Start()
	{
		_disabled = false;

		if (spline == null)
		{
			_tf = 0;
		}
		else
		{
			Vector3 position = spline.transform.position;
			Vector3 a = spline.transform.TransformPoint(spline.InterpolateByDistance(_tf));
			Vector3 normalized = (position - a).normalized;
			Vector3 normalized2 = (transform.position - a).normalized; // Vector of transform to nearest position
			// The dot product of the rotated direction toward the spline origin with the direction
			// to this object tells which side the object lies on; scaled by 1e6 and offset by _tf,
			// it goes to ComputeClamped, whose boolean picks Dir.
			float value = Vector3.Dot(Quaternion.AngleAxis(-90f, spline.transform.up) * normalized, normalized2);
			Dir = spline.ComputeClamped(value * 1000000f + _tf) ? 1 : -1;

		}

		_playSpeedBasedOnAnimationCurve = false;
		if (curves != null)
		{
			foreach (AnimatedCurve curve in curves)
			{
				// Each curve records the spline current at start.
				curve.startSpline = spline;
			}
		}

		yield break;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
	{
		float num = speed;
		if (moveWithRootMotionSpeed)
		{
			num = _rootMotionSpeed * rootMotionSpeedScale;
		}

		if (scaleSpeedByAngle)
		{
			// The angle to world up divided by 180 gives 0 to 1, and the factor reduces to Lerp(0,
			// 2, t). Facing straight up stops the follower, horizontal (90 degrees, factor 1)
			// keeps the speed, and facing straight down doubles it.
			float num3 = Vector3.Angle(transform.forward, Vector3.up) / 180;
			num *= 1 + Mathf.Lerp(0, 2, num3) - 1;
		}

		if (!_playSpeedBasedOnAnimationCurve)
		{
			_scaledSpeed = num;
		}
		else
		{
			// In curve mode the curve value replaces the speed computed above; its x value is TF
			// or the seconds since the curve started.
			_scaledSpeed = curves[speedCurveIndex].curve.Evaluate(curves[speedCurveIndex].playBasedOnRelativePosition ? TF : Time.time - _curvePlayTime);
			// Reaching either end restarts the curve timer and counts one play; a count of -1 is
			// never equalled, so that curve runs until it is turned off.
			if (TF == 1 || TF == 0)
			{
				_curvePlayTime = Time.time;
				_numberOfTimesCurvePlayed++;

				// Reset it.
				if (_numberOfTimesCurvePlayed == curves[speedCurveIndex].curvePlayNumberOfTimes)
				{
					_numberOfTimesCurvePlayed = 0;
					_playSpeedBasedOnAnimationCurve = false;
				}
			}
		}

		if (spline == null)
		{
			_tf = 0f;
			return;
		}
		ProcessSpline(ScaledSpeed, Time.deltaTime);
		// Connections are handled only when a blocking tag is set and the spline has connections
		// enabled; an empty connection list is refreshed first.
		if (checkPassedConnection != null && spline.EnableConnections)
		{
			if (spline.connections.Length == 0)
			{
				spline.RefreshConnections();
			}
			ConnectionInstance connectionAtF = spline.getConnectionAtF(TF);
			if (connectionAtF != null)
			{
				SplinePositionConnection splinePositionConnection = connectionAtF as SplinePositionConnection;
				if (splinePositionConnection != null && splinePositionConnection.spline != spline)
				{
					// Make sure we don't switch over to the connection passed.
					if (!HasConnectionTag(checkPassedConnection))
					{
						var otherSplines = splinePositionConnection.otherSplines;
						foreach (var splinepos in otherSplines)
						{
							if (splinepos.spline != null)
							{
								if (!object.ReferenceEquals(splinepos, spline))
								{
									spline = (splinepos).spline;
								}

								// Direction follows which half the entry's tf lies in: 0.8 gives
								// Sign(0.3) = 1, forward, while 0.2 gives backward.
								Dir = Mathf.RoundToInt(Mathf.Sign(splinepos.tf - 0.5f));
								moveByWorldUnits = splinePositionConnection.ConnectUsingOtherSplinesTF;

								// The condition also assigns TF from the entry. Landing at the far
								// end while moving that way reverses direction, moves to the first
								// entry's spline and stops the loop; otherwise the next entry is
								// tried.
								if (forward && ((TF = splinepos.tf) == 1f || TF >= 1f - 0.001f))
								{
									forward = false;
									spline = (otherSplines[0]).spline;
									TF = 1f;
									break;
								}
								if (!forward && ((TF = splinepos.tf) == 0f || TF <= 0f + 0.001f))
								{
									forward = true;
									spline = (otherSplines[0]).spline;
									TF = 0f;
									break;
								}
							}
						}
					}
				}
			}
		}

		// Rotation runs after movement and any switch, so it uses the final spline and TF.
		PerformRotation(Time.deltaTime);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetSpeed(float inSpeed)
	{
		// Sets only the base speed, which is ignored while moving by root motion or by curve.
		speed = inSpeed;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
    public void InitPosAndRot()
	{
		// Inspector button action: jumps to initialF and snaps there.
		_tf = initialF;
		SyncPosAndRot();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
    public void SyncPosAndRot(bool inUseRotationSpeed = false)
	{
		if (spline == null)
		{
			_tf = 0f;
			return;
		}

		// _tf is passed as a distance to InterpolateByDistance, and the result is converted from
		// spline space to world space.
		transform.localPosition = spline.transform.TransformPoint(spline.InterpolateByDistance(_tf));
		if (!setOrientation)
		{
			return;
		}
		Quaternion quaternion = spline.transform.rotation;
		if (!useOverrideRotation)
		{
			Quaternion quaternion2 = quaternion * spline.GetOrientationFast(TF);

			// A Dir of 0 or less flips the look direction so the follower faces back along the
			// spline, keeping the spline's up.
			quaternion = Quaternion.LookRotation(Dir <= 0 ? -(quaternion2 * Vector3.forward) : quaternion2 * Vector3.forward, quaternion2 * Vector3.up);
		}
		if (useOverrideRotation)
		{
			Quaternion quaternion3 = quaternion * Quaternion.Euler(overrideRotation);
			quaternion = Quaternion.LookRotation(quaternion3 * Vector3.forward, quaternion3 * Vector3.up);
		}
		if (slerpRotations)
		{
			// The Slerp fraction is Time.deltaTime times speed, or times rotationSpeed when
			// inUseRotationSpeed is set; Unity clamps it at 1, which snaps to the target.
			transform.localRotation = Quaternion.Slerp(transform.rotation, quaternion, Time.deltaTime * (!inUseRotationSpeed ? speed : rotationSpeed));
		}
		else if (!useOverrideRotation)
		{
			// Here the same product is a maximum angle in degrees: 90 at 60 frames per second
			// turns at most 1.5 degrees per call.
			transform.localRotation = Quaternion.RotateTowards(transform.rotation, quaternion, Time.deltaTime *
																							   (!inUseRotationSpeed
																								   ? speed
																								   : rotationSpeed));
			// Roll about the local forward axis is applied after every step, on top of the turned
			// rotation.
			if (postRollDegree != 0f)
			{
				transform.localRotation = transform.localRotation *
										  Quaternion.AngleAxis(postRollDegree, Vector3.forward);
			}
		}
		else
		{
			// Override without slerp snaps straight to the target.
			transform.localRotation = quaternion;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasConnectionTag(string inTag)
	{
		if (connectionTags == null)
		{
			return false;
		}
		string[] array = connectionTags;
		bool result;
		for (int i = 0; i < array.Length; i++)
		{
			// Exact, case-sensitive string comparison; a null tag list means no match.
			if (array[i] == inTag)
			{
				result = true;
				return result;
			}
		}
		result = false;
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
    public void AddConnectionTag(string inTag)
	{
		if (connectionTags == null)
		{
			connectionTags = new string[]
			{
				inTag
			};
		}
		else
		{
			// A new array is built on each add, and duplicates are kept.
			connectionTags = new List<string>(connectionTags)
			{
				inTag
			}.ToArray();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveConnectionTag(string inTag)
	{
		if (connectionTags != null)
		{
			var list = new List<string>();
			foreach (var text in connectionTags)
			{
				// Removes every entry equal to the tag, not just the first.
				if (!(text == inTag))
				{
					list.Add(text);
				}
			}

			connectionTags = list.ToArray();
		}
	}

	public Animator _animator;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnAnimatorMove()
	{
		// Skipping zero frame time avoids dividing by zero; a root motion step of 0.05 in a 0.02
		// second frame gives 2.5 units per second.
		if (Time.deltaTime > 0f)
		{
			_rootMotionSpeed = _animator.deltaPosition.magnitude / Time.deltaTime;
		}
	}

	public float ScaledSpeed
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _scaledSpeed;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			if (value != _scaledSpeed)
			{
				_scaledSpeed = value;
			}
		}
	}


	public float _scaledSpeed;

	/// <summary>
	/// When set, ProcessSpline leaves _tf unchanged; Start clears it.
	/// </summary>
	public bool _disabled;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ProcessSpline(float inSpeed, float inDeltaTime)
	{
		if (!_disabled)
		{
			float num;
			if (moveByWorldUnits)
			{
				// World-unit mode converts this frame's travel distance into a change of F; for
				// example, speed 2 over 0.02 s is 0.04 units.
				num = spline.DistanceToF(inSpeed * inDeltaTime);
			}
			else
			{
				// Otherwise the step depends on the spline's AutoFMethod, and any other method
				// gives 0 and the warning below.
				switch (spline.AutoFMethod)
				{
					case CurvySpline.AutoFMethodEnum.MoveConsistently:
						num = inDeltaTime * spline.blockLength * 100f * inSpeed / 3f;
						break;
					case CurvySpline.AutoFMethodEnum.EvenlySpaced:
						num = spline.DistanceToF(inDeltaTime * 100f * inSpeed);
						break;
					default:
						num = 0f;
						break;
				}
				if (fastInterpolation)
				{
					// Cached-interpolation mode scales the step by the spline's cache density.
					num *= spline._cacheDensity;
				}
			}
			if (num == 0f)
			{
				Debug.LogWarning("deltaF=0 (check spline blocks for same position and also if inspeed>0 )");
			}
			_tf += Dir * num;
			// ClampF applies the chosen clamping mode for reaching the spline's end.
			spline.ClampF(ref _tf, clamping);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PerformRotation(float inDeltaTime)
	{
		if (setOrientation)
		{
			var splineRotation = spline.transform.rotation;
			if (!useOverrideRotation)
			{
				Quaternion quaternion;
				if (fastInterpolation)
				{
					// The cached orientation lookup pairs with the cached step in ProcessSpline.
					quaternion = spline.GetOrientationFastCached(TF);
				}
				else
				{
					quaternion = spline.GetOrientationFast(TF);
				}
				var rotation = splineRotation * quaternion;
				var dirVector = Dir <= 0 ? -(rotation * Vector3.forward) : rotation * Vector3.forward;
				splineRotation = Quaternion.LookRotation(dirVector, rotation * Vector3.up);
			}

			if (useOverrideRotation)
			{
				var rotation = splineRotation * Quaternion.Euler(overrideRotation);
				splineRotation = Quaternion.LookRotation(rotation * Vector3.forward, rotation * Vector3.up);
			}

			if (slerpRotations)
			{
				// The Slerp fraction is Time.deltaTime times rotationSpeed, so 5 at 60 frames per
				// second moves about 8% of the remaining angle per frame.
				transform.localRotation = Quaternion.Slerp(transform.rotation, splineRotation, Time.deltaTime * rotationSpeed);
			}
			else if (!useOverrideRotation)
			{
				transform.localRotation = Quaternion.RotateTowards(transform.rotation, splineRotation, Time.deltaTime * rotationSpeed);
				if (postRollDegree != 0f)
				{
					transform.localRotation = transform.localRotation * Quaternion.AngleAxis(postRollDegree, Vector3.forward);
				}
			}
			else
			{
				transform.localRotation = splineRotation;
			}
		}
	}
}
