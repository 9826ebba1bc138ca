using TalneRex;
using UnityEngine;

public class ExplosionSourceTrigger : MonoBehaviour
{

    [HideInInspector]
    public float InfluenceRadius;                                   // The radius of influence of the explosion source.
    public float Force;                                             // The explosive force to be applied on the explosion source
    public bool CheckStructureIntegrity = true;                     // When true, the isStructureCompromised parameter is updated every time this script activates.
    public Character rootCharacter;

    // Serializable class for parameters to be set from the explosion source. Implement additional types of variables as per instructions below

    [System.Serializable]
    public class Parameter
    {
        public enum Type
        {
            // To add more variables to be set your AI actor's blackboard add them here, e.g. Vector3, GameObject

            Bool,
            Float,
        }

        public Type type;

        [Tooltip("Which variable name on the activator's blackboard")]
        public string bvName;
        [Tooltip("The bool variable value we want to set")]
        public bool bvBoolValue;
        [Tooltip("The float variable value we want to set")]
        public float bvFloatValue;
    }

    public Parameter[] parameters;

    public void Awake()
    {
        if (rootCharacter == null)
            rootCharacter = GetComponentInParent<Character>();

    }

    public void OnTriggerEnter(Collider col)
    {
        // Variables that can be used shared partially by all types of triggers and parameter assignments. Add more if need be.
        bool isBraced = false;
        bool isStructureCompromised = false;

        if (rootCharacter.IsNPC == false)
            return;

        if (col.transform.root.gameObject == rootCharacter.gameObject)
            return;


        // ------------ Calculate preliminary parameters required before setting assigning to agent's blackboard ------------

        // Check if explosive source is affected while braced against a wall
        #region IsBracedCheck

        // Check for surface infront - for detecting bracing
        Ray rayInfront = new Ray();
        rayInfront.origin = rootCharacter.transform.position + rootCharacter.transform.up * 2.5f;
        rayInfront.direction = rootCharacter.transform.forward;

        bool surfaceInfront = (Physics.Raycast(rayInfront, 2f, 1 << GameController.Instance.LayerMasks.ObstructionLayerMask));

        isBraced = surfaceInfront;


        #endregion IsBracedCheck

        // Assigning values to the character's AI controller.
        foreach (Parameter param in parameters)
        {
            switch (param.type)
            {
                // Add additional case statements for additional variables as they are defined in the Parameter.Type enum above

                case Parameter.Type.Bool:

                    switch (param.bvName)
                    {
                        case "_IsBraced":
                            rootCharacter.AIController._IsBraced = isBraced && param.bvBoolValue;
                            break;

                        case "_IsStructureCompromised":
                            rootCharacter.AIController._IsStructureCompromised = isStructureCompromised && param.bvBoolValue;
                            break;
                    }
                    break;

                case Parameter.Type.Float:
                    switch (param.bvName)
                    {
                        case "_RootDisplacement":
                            rootCharacter.AIController._RootDisplacement = param.bvFloatValue;
                            rootCharacter.AIController._Direction = col.transform.position - transform.position;
                            break;

                        case "_InfluenceRadius":
                            rootCharacter.AIController._InfluenceRadius = InfluenceRadius;
                            break;

                        case "_Force":
                            rootCharacter.AIController._Direction = col.transform.position - transform.position;
                            rootCharacter.AIController._Force = Force;
                            rootCharacter.AIController._ForwardForce = param.bvFloatValue;
                            break;
                    }
                    break;
            }
        }
    }
}
