using UnityEngine;
using System.Runtime.CompilerServices;

public class MecanimAlphaFade : MonoBehaviour {
	
	public string targetName;//What float parameter of the animator drives the fade
	public Animator targetAnimator;//What animator we want to fade
	public Renderer targetRenderer;//What renderer we want to fade
	
	public int _hash;
	
	/// <summary>
	/// Grab the hash for this gameobject
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Start () {
		_hash = Animator.StringToHash(targetName);
	}
	
	/// <summary>
	/// Go update the fader
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Update () {
		var originalColor = targetRenderer.material.GetColor("_Color");
		originalColor.a =  targetAnimator.GetFloat(_hash);
		targetRenderer.material.SetColor("_Color", originalColor);
	}
}
