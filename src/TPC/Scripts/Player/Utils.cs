using System;
using System.Collections;
using UnityEngine;

// Calls an action after a delay in scaled time, from a hidden runner object.
public static class Utils
{
	class DelayRunner : MonoBehaviour { }

	static DelayRunner _runner;

	public static void DelayCall(float inDelay, Action inAction)
	{
		if (_runner == null)
			_runner = new GameObject("DelayCall").AddComponent<DelayRunner>();
		_runner.StartCoroutine(Delay(inDelay, inAction));
	}

	static IEnumerator Delay(float inDelay, Action inAction)
	{
		yield return new WaitForSeconds(inDelay);
		inAction?.Invoke();
	}
}
