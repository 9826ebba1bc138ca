/*
 * Maps a curve sample onto a float range and writes the result to the blackboard on every update,
 * without ending itself.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;


namespace NodeCanvas.Tasks.Actions
{
    [Category("✫ Blackboard")]
    public class EvaluateCurve: ActionTask {

        [RequiredField]
        public BBParameter<AnimationCurve> curve;
        public BBParameter<float> from;
        public BBParameter<float> to;
        public BBParameter<float> time;
        [BlackboardOnly]
        public BBParameter<float> saveAs;

        public override void OnUpdate(){
            // The curve output is the Lerp factor, clamped to 0..1. With from 10, to 20 and a
            // curve value of 0.25, saveAs becomes 12.5.
            saveAs.value = Mathf.Lerp(from.value, to.value, curve.value.Evaluate(time.value));
        }
    }
}
