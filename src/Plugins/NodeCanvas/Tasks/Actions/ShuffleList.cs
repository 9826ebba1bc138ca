/*
 * Shuffles a blackboard IList in place with a Fisher-Yates pass, so every holder of the list sees
 * the new order.
 */
using System.Collections;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ Blackboard/Lists")]
    public class ShuffleList : ActionTask {

        [RequiredField, BlackboardOnly]
        public BBParameter<IList> targetList;


        override public void OnExecute(){
            var tempList = targetList.value;
            var rng = new System.Random();
            var n = tempList.Count;
            while (n > 1)
            {
                n--;
                // k is drawn from 0..n, so each position swaps with itself or an earlier one.
                // Lists of 0 or 1 elements skip the loop entirely.
                var k = rng.Next(n + 1);
                var value = tempList[k];
                tempList[k] = tempList[n];
                tempList[n] = value;
            }

            EndAction();
        }
    }
}
