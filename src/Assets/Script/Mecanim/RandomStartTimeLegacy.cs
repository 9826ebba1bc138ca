using UnityEngine;
using System.Runtime.CompilerServices;

/// <summary>
/// Play a legacy animation by name, starting at a random time
/// </summary>
public class RandomStartTimeLegacy : MonoBehaviour {
    
	public string animName;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake () {
        var animation = GetComponent<Animation>();
        animation.Stop(animName);
        animation[animName].time = Random.Range(0f, 1f) * animation[animName].length;
        animation.Play(animName);
	}
}
