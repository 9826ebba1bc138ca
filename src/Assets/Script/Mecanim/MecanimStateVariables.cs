/*
 * Holds inspector-editable lists of named animation curves and float values so Mecanim state logic
 * can look them up by id at runtime. Each lookup scans its array and returns the first entry whose
 * id matches exactly.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class MecanimStateVariables : MonoBehaviour {

	[Tooltip("AnimationCurves for Mecanim State to reference it and we can change this when the game is playing")]
	public PairAnimationCurve[] curves;

	[Tooltip("float values for Mecanim State to reference it and we can change this when the game is playing")]
	public PairFloat[] floats;

	[System.Serializable]
	public class PairAnimationCurve {
		public string id;
		public AnimationCurve curve;
	}

	[System.Serializable]
	public class PairFloat {
		public string id;
		public float value;
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public AnimationCurve FindCurve(string inID) {
		var pair = System.Array.Find(curves, delegate(PairAnimationCurve c){
			return c.id == inID;
		});
		// A missing id gives null instead of a curve.
		return pair != null ? pair.curve : null;
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public PairFloat FindFloat(string inID) {
		return System.Array.Find(floats, delegate(PairFloat c){
			return c.id == inID;
		});
	}
}
