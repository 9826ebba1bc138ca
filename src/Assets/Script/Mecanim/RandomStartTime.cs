/*
 * On each enable, jumps the Animator into the named state and layer at a random normalized start.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using UnityEngine.Rendering;

public class RandomStartTime : MonoBehaviour {

	public string stateName;
	public int layer;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable() {
         GetComponent<Animator>().CrossFade(stateName, 0, layer, Random.Range(0f, 1f), 0.35f);
    }
}
