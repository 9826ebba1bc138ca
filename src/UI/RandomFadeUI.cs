/*
 * Fades every image between minAlpha and maxAlpha in real time. Awake gives all of them the first
 * image's color at minAlpha, so the array must not be empty. FadeInImages fades up, holds for
 * fullAlphaTime, then fades down and stores a random wait in _timer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RandomFadeUI : MonoBehaviour
{
	public float
		minAlpha,
		maxAlpha,
		firstFadeInTime;
	public Vector2 fadeInWaitMinMax;
	public float
		fullAlphaTime,
		fadeTime;
	public Image[] images;

	public float _timer;
	
	public void Awake()
	{
		Color color = images [0].color;
		color.a = minAlpha;
		foreach (var image in images)
			image.color = color;
	}

	public void FadeInImages ()
	{
		foreach (var image in images)
			image.CrossFadeAlpha (maxAlpha, fadeTime, true);

		StartCoroutine (WaitToFadeOut ());
	}

	public void FadeOutImages ()
	{
		foreach (var image in images)
			image.CrossFadeAlpha (minAlpha, fadeTime, true);

		_timer = Random.Range (fadeInWaitMinMax.x, fadeInWaitMinMax.y);
	}

	public IEnumerator WaitToFadeOut ()
	{
		yield return new WaitForSecondsRealtime (fullAlphaTime);
		FadeOutImages ();
	}
}
