/*
 * Base for components that get trigger enter and exit events, each with the transform of the
 * trigger that fired. Awake registers it with each TriggerLink in m_TriggerLinks and OnDestroy
 * removes it, so subclasses that override either must call the base.
 */
using UnityEngine;

public abstract class TriggerParent : MonoBehaviour
{
    public abstract void TriggerEnter(Collider other, Transform trigger);

    public abstract void TriggerExit(Collider other, Transform trigger);

    public virtual void Awake()
    {
        if (this.m_TriggerLinks.Length != 0)
        {
            for (int i = 0; i < this.m_TriggerLinks.Length; i++)
            {
                this.m_TriggerLinks[i].AddParent(this);
            }
        }
    }

    public virtual void OnDestroy()
    {
        if (this.m_TriggerLinks.Length != 0)
        {
            for (int i = 0; i < this.m_TriggerLinks.Length; i++)
            {
                this.m_TriggerLinks[i].RemoveParent(this);
            }
        }
    }

    [Tooltip("Usually we can put multiple collider into this gameobject or put a Rigidbody then add children colliders to form more complex trigger shape.\r\nBut if the collider is outside of this gameobject hierarchy. Then you can link them through this TriggerLink.")]
    public TriggerLink[] m_TriggerLinks;
}
