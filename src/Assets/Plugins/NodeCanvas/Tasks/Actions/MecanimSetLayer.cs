/*
 * Sets an Animator layer's weight on the agent, either at once or, during play with a positive
 * transitTime, by moving it a step each frame from its current weight toward layerWeight, keeping
 * the running value in currentValue until it arrives.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions{

    [Name("Set Layer Weight")]
    [Category("Animator")]
    public class MecanimSetLayerWeight : ActionTask<Animator> {

	public BBParameter<int> layerIndex;
        [SliderField(0,1)]
    	public BBParameter<float> layerWeight = 1f;
        [SliderField(0,1)]
        public float transitTime = 1f;
        public float currentValue = 0f;

        public override string info{
            get { 
                return string.Format("Set Layer {0} Weight To: {1} over {2}(s)",
                    layerIndex.value,
                    layerWeight.value,
                    transitTime); 
            }
        }

        public override void OnExecute(){
            if (transitTime > 0 && Application.isPlaying){
                currentValue = agent.GetLayerWeight(layerIndex.value);
                return;
            }

            agent.SetLayerWeight(layerIndex.value, layerWeight.value);
            EndAction();
        }

        public override void OnUpdate(){
            // The rate is 1/transitTime per second, so going from 0 to 1 with transitTime 0.5
            // takes 0.5 s.
            currentValue = Mathf.MoveTowards(currentValue, layerWeight.value, Time.deltaTime / transitTime);
            agent.SetLayerWeight(layerIndex.value, currentValue);

            // MoveTowards lands exactly on the target, so this exact equality is reached and ends
            // the action.
            if (currentValue == layerWeight.value)
                EndAction();
        }
    }
}
