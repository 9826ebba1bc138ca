/*
 * Reads an AnimationCurve at one point and stores the sample in a blackboard float.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;


namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ Blackboard")]
    public class SampleCurve : ActionTask {

        [RequiredField]
        public BBParameter<AnimationCurve> curve;
        /// <summary>
        /// The slider limits editor input to 0..1. Outside the curve's keys, its wrap mode decides
        /// the result.
        /// </summary>
        [SliderField(0,1)]
        public BBParameter<float> sampleAt;
        [BlackboardOnly]
        public BBParameter<float> saveAs;

        override public void OnExecute(){
            saveAs.value = curve.value.Evaluate(sampleAt.value);
            EndAction();
        }
    }
}
