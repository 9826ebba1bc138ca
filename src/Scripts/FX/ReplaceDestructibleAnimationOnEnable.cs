/*
 * Checks whether an Animation target is assigned. When it is missing, the code marks the fallback
 * as used and logs about it and about a parent DestructibleObject. The fallback clip is only named
 * in a log message and is never applied.
 */
using TalneRex.Streaming;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TalneRex.FX
{
	public class ReplaceDestructibleAnimationOnEnable : MonoBehaviour
	{
		public DynamicResource	dynamicResource;
		public Animation		targetAnimation;
		public bool				logUsingFallback;
		public AnimationClip	fallbackAnimationClip;
		public bool				_fallbackUsed;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Awake()
		{
			// Awake runs before the first OnEnable, so when the target is missing from the start
			// this branch sets _fallbackUsed and the matching branch in OnEnable is skipped.
			if (targetAnimation == null)
			{
				if (logUsingFallback)
				{
					DebugConsole.Log("ReplaceMaterialOnEnable: targetAnimation is null that's odd.");
				}

				_fallbackUsed = true;
				DestructibleObject destructible = gameObject.GetComponentInParent<DestructibleObject>();

				// This message is logged whatever logUsingFallback says; the component found above
				// is used only for this check.
				if (destructible == null)
				{
					DebugConsole.Log("ReplaceMaterialOnEnable: destructible is null that's odd.");
				}

				if (logUsingFallback)
				{
					DebugConsole.Log("ReplaceMaterialOnEnable: Would set fallback Animations to: " + fallbackAnimationClip);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnEnable()
		{
			// Nothing runs while the game is quitting.
			if(GameMain.IsQuitting)
			{
				return;
			}

			if (targetAnimation == null)
			{
				if (_fallbackUsed == false)
				{
					if (logUsingFallback)
					{
						DebugConsole.Log("ReplaceMaterialOnEnable: targetAnimation is null that's odd.");
					}
					_fallbackUsed = true;
					DestructibleObject destructible = gameObject.GetComponentInParent<DestructibleObject>();

					if (destructible == null)
					{
						DebugConsole.Log("ReplaceMaterialOnEnable: destructible is null that's odd.");
					}

					if (logUsingFallback)
					{
						DebugConsole.Log("ReplaceMaterialOnEnable: Would set fallback Animations to: " + fallbackAnimationClip);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDisable()
		{
		}
	}
}
