/*
 * Sets animator parameters when the player enters and can put them back on exit. Entry stores each
 * bool, float or int's current value in its settings entry before writing the new one. Exit
 * restores those stored values for entries with resetOnTriggerExit, and Update keeps writing the
 * set values for entries with setOnStay.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;

public class TriggerSetAnimatorParameter : TriggerOnlyByPlayer
{
	public Animator targetAnimator;
	public AnimatorParameterSettings[] animatorParameterSettings;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void EnterTriggerAction()
	{
		for (int i = 0; i < animatorParameterSettings.Length; i++)
		{
			AnimatorParameterSettings aps = animatorParameterSettings[i];
			switch (aps.type)
			{
				case ParameterType.Trigger:
					// Triggers have no value to save, so exit and Update skip them.
					targetAnimator.SetTrigger(aps.parameterName);
					break;
				case ParameterType.Bool:
					// Stored in the settings object itself, so a second entry before exit
					// overwrites the first saved value.
					aps.oldBoolValue = targetAnimator.GetBool(aps.parameterName);
					targetAnimator.SetBool(aps.parameterName, aps.boolValue);
					break;
				case ParameterType.Float:
					aps.oldFloatValue = targetAnimator.GetFloat(aps.parameterName);
					targetAnimator.SetFloat(aps.parameterName, aps.floatValue);
					break;
				case ParameterType.Int:
					aps.oldIntValue = targetAnimator.GetInteger(aps.parameterName);
					targetAnimator.SetInteger(aps.parameterName, aps.intValue);
					break;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ExitTriggerAction()
	{
		for (int i = 0; i < animatorParameterSettings.Length; i++)
		{
			AnimatorParameterSettings aps = animatorParameterSettings[i];
			if (!aps.resetOnTriggerExit)
				continue;
			switch (aps.type)
			{
				case ParameterType.Trigger:
					break;
				case ParameterType.Bool:
					targetAnimator.SetBool(aps.parameterName, aps.oldBoolValue);
					break;
				case ParameterType.Float:
					targetAnimator.SetFloat(aps.parameterName, aps.oldFloatValue);
					break;
				case ParameterType.Int:
					targetAnimator.SetInteger(aps.parameterName, aps.oldIntValue);
					break;
			}
		}
	}

	/// <summary>
	/// Update does not check whether the player is inside; it writes setOnStay values every frame
	/// while the component is enabled.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Update()
	{
		if (targetAnimator == null)
			return;

		for (int i = 0; i < animatorParameterSettings.Length; i++)
		{
			AnimatorParameterSettings aps = animatorParameterSettings[i];
			if (!aps.setOnStay)
				continue;
			switch (aps.type)
			{
				case ParameterType.Trigger:
					break;
				case ParameterType.Bool:
					targetAnimator.SetBool(aps.parameterName, aps.boolValue);
					break;
				case ParameterType.Float:
					targetAnimator.SetFloat(aps.parameterName, aps.floatValue);
					break;
				case ParameterType.Int:
					targetAnimator.SetInteger(aps.parameterName, aps.intValue);
					break;
			}
		}
	}

	[Serializable]
	public class AnimatorParameterSettings
	{
		public string parameterName;
		public ParameterType type;
		/// <summary>
		/// Runtime state written on entry and read on exit, hidden from the Inspector.
		/// </summary>
		[HideInInspector]
		public bool oldBoolValue;
		[HideInInspector]
		public float oldFloatValue;
		[HideInInspector]
		public int oldIntValue;
		public bool boolValue;
		public float floatValue;
		public int intValue;
		public bool resetOnTriggerExit;
		public bool setOnStay;
	}

	public enum ParameterType
	{
		Trigger,
		Bool,
		Float,
		Int,
	}
}
