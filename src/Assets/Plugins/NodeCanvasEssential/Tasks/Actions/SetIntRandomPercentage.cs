/*
 * Picks one integer from a weighted list and writes it to a blackboard variable. The chances are
 * relative weights, not percentages that must total 100. A random number up to their total is
 * compared against a running sum, and the first entry whose sum reaches it wins.
 */
using System;
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using Random = UnityEngine.Random;


namespace NodeCanvas.Tasks.Actions {

    [Name( "Set Integer Random Percentage" )]
    [Category( "✫ Blackboard" )]
    [Description( "Set a blackboard integer variable at random of min or max value with a percentage chance" )]
    public class SetIntRandomPercentage : ActionTask {
        
        public List<BBParameter<ValuesAndChances>> valueChances;

        [Serializable]
        public class ValuesAndChances {
            public int intValue;
            public float intChance;
        }

        [BlackboardOnly]
        public BBParameter<int> intVariable;

        public override string info {
            get {
                string s = "";
                // Shows each entry as (value, chance), including a separator after the last one.
                foreach ( BBParameter<ValuesAndChances> valuesAndChanceses in valueChances ) { s = s + "(" + valuesAndChanceses.value.intValue + ", " + valuesAndChanceses.value.intChance + "), "; }

                return s;
            }
        }

        public override void OnExecute() {
            float t_allChances = 0f;
            foreach ( BBParameter<ValuesAndChances> t_valueChance in valueChances ) { t_allChances += t_valueChance.value.intChance; }

            // With chances 1 and 3 the total is 4. A roll of 2.5 passes the first sum of 1 and
            // stops at 4, choosing the second value. A zero-chance entry can still win on a roll
            // exactly equal to the sum before it.
            float t_randomValue = Random.Range(0, t_allChances);
            float t_checkValue = 0f;
            foreach ( BBParameter<ValuesAndChances> t_valueChance in valueChances ) {
                t_checkValue += t_valueChance.value.intChance;

                if ( t_randomValue <= t_checkValue ) {
                    intVariable.value = t_valueChance.value.intValue;
                    EndAction();

                    return;
                }
            }
        }
    }

}
