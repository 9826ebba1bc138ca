using UnityEngine;

// Sits on an AI-driven character and names the MasterAI that commands it.
public class AIStateHandler : MonoBehaviour
{
    /// <summary>
    /// Public, so the MasterAI is assigned in the inspector.
    /// </summary>
    public MasterAI masterAI;
}
