/*
 * Builds a new list of the target list's GameObjects, ordered nearest-first by distance to the
 * agent or farthest-first when reversed, and stores it in saveAs; the source list itself is not
 * reordered.
 */
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
    [Category("✫ Blackboard/Lists")]
    [Description("Will sort the gameobjects in the target list by their distance to the agent (closer first) and save that list to the blackboard")]
    public class SortGameObjectListByDistance : ActionTask<Transform>
    {
        
        [RequiredField, BlackboardOnly]
        public BBParameter<List<GameObject>> targetList;
        [BlackboardOnly]
        public BBParameter<List<GameObject>> saveAs;

        public bool reverse = false;

        public override string info
        {
            get { return "Sort " + targetList; }
        }
        
        public override void OnExecute()
        {
            // OrderBy is stable and computes each key once, so distances 5, 2, 8 give 2, 5, 8,
            // with ties kept in source order.
            List<GameObject> list = targetList.value.OrderBy(DistanceToAgent).ToList();

            if (reverse) list.Reverse();
                
            saveAs.value = list;

            EndAction();
        }

        public float DistanceToAgent(GameObject go)
        {
            return Vector3.Distance(agent.position, go.transform.position);
        }

    }
}
