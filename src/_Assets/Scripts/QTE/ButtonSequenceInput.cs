/*
 * A MonoBehaviour whose Start and Update methods have empty bodies.
 */
using UnityEngine;

public class ButtonSequenceInput : MonoBehaviour {
	public void Start() {
		
	}

	public void Update() {
		
	}
}
