/*
 * Finds the GameObject in a blackboard list that lies nearest the agent's position and stores it
 * in saveAs, ending at once; an empty list stores null.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
    [Category("✫ Blackboard/Lists")]
    [Description("Get the closer game object to the agent from within a list of game objects and save it in the blackboard.")]
    public class GetCloserGameObjectInList: ActionTask<Transform> {

        [RequiredField]
        public BBParameter<List<GameObject>> list;
        [BlackboardOnly]
        public BBParameter<GameObject> saveAs;

        public override string info{
            get { return "None?"; }
        }

        override public void OnExecute(){
            GameObject closer = null;

            foreach (GameObject go in list.value)
            {
                // The first element seeds closer, so no starting distance bound is needed.
                if (closer == null)
                {
                    closer = go;
                    continue;
                }

                // Strict less-than keeps the earlier element on ties, and each comparison measures
                // both distances again.
                if (DistanceToAgent(go) < DistanceToAgent(closer))
                    closer = go;
            }

            saveAs.value = closer;

            EndAction();
        }

        public float DistanceToAgent(GameObject go)
        {
            return Vector3.Distance(agent.position, go.transform.position);
        }
    }
}
