using UnityEngine;

// A trigger under a destructible object that sets it off.
public class ExplosionTrigger : MonoBehaviour
{
    public DestructibleObject m_Destructible;
}
