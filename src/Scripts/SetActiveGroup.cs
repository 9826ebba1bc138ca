/*
 * Toggles named sets of objects on or off for callers that pass a group name.
 */
using TalneRex;
using UnityEngine;

public class SetActiveGroup : MonoBehaviour
{
    [System.Serializable]
    public class Group
    {
        public string m_GroupName;
        public GameObject[] m_Objects;
    }
	
    public Group[] m_Groups;
    
	public void Activate(string inGroup)
    {
        InternalActive(inGroup, true);
    }
    
    public void Deactivate(string inGroup)
    {
        InternalActive(inGroup, false);
    }

    // True while the animator that drives these groups blends between states.
    public bool IsEventInTransition()
    {
        // Looks on this object and its parents, and checks only layer zero. Returns false when no
        // animator is found.
        Animator animator = GetComponentInParent<Animator>();
        return animator != null && animator.IsInTransition(0);
    }

    public void InternalActive(string inGroup, bool inActive)
    {
        for (int i = 0; i < m_Groups.Length; i++)
        {
            // Every group with a matching name is toggled, and an unknown name changes nothing.
            if (m_Groups[i].m_GroupName != inGroup)
                continue;

            for (int x = 0; x < m_Groups[i].m_Objects.Length; x++)
            {
                m_Groups[i].m_Objects[x].SetActive(inActive);
            }
        }
    }
}
