/*
 * Serializable description of one step in a camera sequence: an event type plus fields for every
 * parameter any event type might read, from curve samples and timer changes to rotation, position
 * and root offsets, animation parameters, controller weight and method calls. Only eventType says
 * which of these fields a given step uses.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TPCamera
{
	[Serializable]
	public class TPCCSequenceEvent
	{
		/// <summary>
		/// Unity stores serialized enum fields as integers, so each member's position is its saved
		/// value: AddControl is 0 and DisableLoopSpaceConversion is 51. Inserting or reordering
		/// members changes what already saved events mean, so new members belong at the end.
		/// </summary>
		public enum Type
		{
			AddControl,
			RemoveControl,
			TimerStart,
			ControllerAnimationSetBool,
			ControllerAnimationSetTrigger,
			TransformAnimationSetBool,
			TransformAnimationSetTrigger,
			SetValues,
			SetDeltas,
			SetValuesNoHard,
			SetDeltasNoHard,
			SetValuesHardOnly,
			SetDeltasHardOnly,
			SetValuesSampleCurve,
			SetDeltasSampleCurve,
			SetValuesSampleCurveRandomRange,
			SetDeltasSampleCurveRandomRange,
			SetValuesSampleCurveNoHard,
			SetDeltasSampleCurveNoHard,
			SetValuesSampleCurveRandomRangeNoHard,
			SetDeltasSampleCurveRandomRangeNoHard,
			SetValuesSampleCurveHardOnly,
			SetDeltasSampleCurveHardOnly,
			SetValuesSampleCurveRandomRangeHardOnly,
			SetDeltasSampleCurveRandomRangeHardOnly,
			ChangeTimer,
			ChangeTimerRandomRange,
			RemoveDeltas,
			StartController,
			EndController,
			SetDefault,
			SetDefaultHard,
			TimerStop,
			MethodCall,
			OffsetRotation,
			OffsetRotationRandomRange,
			RemoveOffsetRotation,
			OffsetLocalPosition,
			RemoveOffsetLocalPosition,
			CountdownControllerWeight,
			SetControllerWeight,
			StopWeightCountdown,
			CheckIfInTrigger,
			StartDefaultsController,
			OffsetRoot,
			RemoveOffsetRoot,
			OffsetPosition,
			RemoveOffsetPosition,
			StartTimeDilation,
			EndTimeDilation,
			EnableLoopSpaceConversion,
			DisableLoopSpaceConversion
		}

		public Type eventType;

		public float curveSample;

		/// <summary>
		/// The RangeStart and RangeEnd pairs here and below sit beside a single-value field for the
		/// same quantity, giving a range as an alternative to one fixed value.
		/// </summary>
		public float curveSampleRangeStart;

		public float curveSampleRangeEnd;

		public float timerChange;

		public float timerRangeStart;

		public float timerRangeEnd;

		public Vector3 offsetRotation;

		public Vector3 offsetRotationRangeStart;

		public Vector3 offsetRotationRangeEnd;

		public Vector3 offsetLocalPosition;

		public Vector3 offsetPosition;

		public string animationParamter;

		public bool animationSet;

		public float controllerWeight;

		public float weightCountdownTime;

		public Vector3 offsetRoot;

		public List<EventDelegate> methodCall;
	}
}
