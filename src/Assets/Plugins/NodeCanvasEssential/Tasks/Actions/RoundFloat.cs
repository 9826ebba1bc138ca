/*
 * Rounds a blackboard float in place, up or down to a whole number, and ends at once.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace NodeCanvas.Tasks.Actions {
    
    [Category( "✫ Blackboard" )]
    [Description( "Round a blackboard float variable" )]
    public class RoundFloat : ActionTask {
        [BlackboardOnly]
        public BBParameter<float> value;
        public RoundMethod     Operation;
        
        public override string info { get { return $"Round {value} by {Operation}"; } }

        public override void OnExecute() {
            
            switch ( Operation ) {
                // CeilToInt turns 2.1 into 3 and FloorToInt turns -2.1 into -3; the int is stored
                // back as a float. Any other Operation value leaves the variable unchanged.
                case RoundMethod.Up: value.value = Mathf.CeilToInt( value.value ); break;
                case RoundMethod.Down: value.value = Mathf.FloorToInt( value.value ); break;
            }
            EndAction();
        }
    }

}
