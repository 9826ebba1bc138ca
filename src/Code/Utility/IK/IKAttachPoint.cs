using UnityEngine;

// A placed point that hands and feet attach to, linked to the point before it and to the destination it leads to.
public class IKAttachPoint : MonoBehaviour
{
    public enum HandleType
    {
        Handle,
        Surface,
        LowPrioritySurface
    }

    public HandleType m_HandleType;
    [Tooltip("The attach point reached before this one")]
    public IKAttachPoint PreviousIKAttachPoint;
    [Tooltip("The attach point this one leads to; itself when not set")]
    public IKAttachPoint m_Destination;
    [Tooltip("Platforms that hold the character while it is on this point")]
    public GameObject[] m_Platforms = new GameObject[0];

    public IKAttachPoint DestinationIK { get { return m_Destination != null ? m_Destination : this; } }

    public void ToggleAllPlatformOff()
    {
        foreach (GameObject platform in m_Platforms)
        {
            if (platform != null)
                platform.SetActive(false);
        }
    }
}
