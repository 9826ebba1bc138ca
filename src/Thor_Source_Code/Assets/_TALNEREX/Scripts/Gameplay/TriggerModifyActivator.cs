/*
 * When an actor enters the trigger, writes each configured bool or float into the named variable
 * on that character's NodeCanvas blackboard. Leaving the trigger does nothing.
 */
using UnityEngine;
using UnityEngine.Serialization;
using NodeCanvas.Framework;
using TalneRex;

namespace TalneRex
{
    public class TriggerModifyActivator : TriggerByActor
    {
        public Parameter[] parameters;

        /// <summary>
        /// Only the value field that matches type is used; the other field is ignored.
        /// </summary>
        [System.Serializable]
        public class Parameter
        {
            public enum Type
            {
                Bool,
                Float,
            }
            public Type type;

            /// <summary>
            /// FormerlySerializedAs keeps values that were saved under the older bp-prefixed field
            /// names.
            /// </summary>
            [Tooltip("Which variable name on the activator's blackboard")]
            [FormerlySerializedAs("bpName")]
            public string bvName;

            [Tooltip("The bool variable value we want to set")]
            [FormerlySerializedAs("bpBoolValue")]
            public bool bvBoolValue;

            [Tooltip("The float variable value we want to set")]
            [FormerlySerializedAs("bpFloatValue")]
            public float bvFloatValue;
        }

        public override void EnterTriggerAction(HitInfo inActivator)
        {
            int count = parameters.Length;
            for(int i = 0; i < count; ++i)
            {
                // The owner must be a Character. The as cast gives null for anything else, and
                // accessing its Blackboard then throws. Entries are applied in array order, so a
                // later entry with the same name wins.
                if(parameters[i].type == Parameter.Type.Bool)
                {
                    (inActivator.owner as Character).Blackboard.SetVariableValue(parameters[i].bvName, parameters[i].bvBoolValue);
                }
                else if(parameters[i].type == Parameter.Type.Float)
                {
                    (inActivator.owner as Character).Blackboard.SetVariableValue(parameters[i].bvName, parameters[i].bvFloatValue);
                }
            }
        }

        public override void ExitTriggerAction(HitInfo inActivator)
        {
        }
    }
}
