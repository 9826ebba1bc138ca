/*
 * Animates a UI element's local scale every frame from unscaled time, so it keeps running while
 * Time.timeScale is zero. Update picks one mode by priority: a ping-pong pulse at scaleSpeed, a
 * grow-then-settle animation, or otherwise a pulse at a fixed rate of 15. Both pulse modes set x
 * and y to the same value and z to 1.
 */
using UnityEngine;

public class ScaleUI : MonoBehaviour
{
	public bool pingPongScale;
	public float minSize;
	public float scaleSpeed;
	public float scaleSize;

	[Header("Scale Then Lerp to Normal Size")]
	public bool lerpToNormalSize;
	public float lerpSpeed;
	public Vector3
		scaledScale,
		normalScale;

	public void Update ()
	{
		// PingPong sweeps 0 to 1 and back, so the size runs from minSize to scaleSize; at
		// scaleSpeed 2 each sweep takes half a second.
		if (pingPongScale)
			transform.localScale = new Vector3 (Mathf.Lerp (minSize, scaleSize, Mathf.PingPong (Time.unscaledTime * scaleSpeed, 1f)), Mathf.Lerp (minSize, scaleSize, Mathf.PingPong (Time.unscaledTime * scaleSpeed, 1f)), 1);
		else if (lerpToNormalSize)
			ScaleThenLerpToNormalSize ();
		else
			transform.localScale = new Vector3 (Mathf.Lerp (minSize, scaleSize, Mathf.PingPong (Time.unscaledTime * 15, 1f)), Mathf.Lerp (minSize, scaleSize, Mathf.PingPong (Time.unscaledTime * 15, 1f)), 1);
	}

	/// <summary>
	/// Each axis moves at most lerpSpeed units per second: first up toward scaledScale, then, once
	/// it is at or above scaledScale, down toward normalScale while it is larger.
	/// </summary>
	public void ScaleThenLerpToNormalSize ()
	{
		if (transform.localScale.x < scaledScale.x)
			transform.localScale = new Vector3 (Mathf.MoveTowards (transform.localScale.x, scaledScale.x, Time.unscaledDeltaTime * lerpSpeed), transform.localScale.y, transform.localScale.z);
		if (transform.localScale.y < scaledScale.y)
			transform.localScale = new Vector3 (transform.localScale.x, Mathf.MoveTowards (transform.localScale.y, scaledScale.y, Time.unscaledDeltaTime * lerpSpeed), transform.localScale.z);
		
		if (transform.localScale.x >= scaledScale.x)
			if (transform.localScale.x > normalScale.x)
				transform.localScale = new Vector3 (Mathf.MoveTowards (transform.localScale.x, normalScale.x, Time.unscaledDeltaTime * lerpSpeed), transform.localScale.y, transform.localScale.z);

		if (transform.localScale.y >= scaledScale.y)
			if (transform.localScale.y > normalScale.y)
				transform.localScale = new Vector3 (transform.localScale.x, Mathf.MoveTowards (transform.localScale.y, normalScale.y, Time.unscaledDeltaTime * lerpSpeed), transform.localScale.z);
	}
}
