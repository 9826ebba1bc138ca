/*
 * Each time the object is enabled, it copies the object's current world position into the named
 * Vector3 variable on the assigned blackboard.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Action = NodeCanvas.Framework.Action;

public class InitPositionAfterEnable : MonoBehaviour
{
    [Tooltip("Which behavior tree we want to set the initial position.")]
    public NodeCanvas.Framework.Blackboard blackboardOwner;

    [Tooltip("The target Behavior Tree Vector3 Variable we want to set for the initial position.")]
    [FormerlySerializedAs("bbParameterPosition")]
    public string bvVector3Position;
    
    public void OnEnable()
    {
        var vector3Var = blackboardOwner.GetVariable<UnityEngine.Vector3>(bvVector3Position);
        // blackboardOwner must be assigned, and if no matching Vector3 variable is found the write
        // is skipped.
        if (vector3Var != null)
        {
            vector3Var.value = transform.position;
        }
    }
}
