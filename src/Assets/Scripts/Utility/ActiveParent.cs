/*
 * Mirrors this component's enabled state onto a list of other GameObjects: enabling it activates
 * every listed object, and disabling it deactivates them. AddChild and RemoveChild edit the list,
 * and changes take effect at the next enable or disable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalneRex.Utility
{
    public class ActiveParent : MonoBehaviour
    {
        public List<GameObject> _children;
        public void OnEnable()
        {
            for (int i = 0; i < _children.Count; ++i)
            {
                _children[i].SetActive(true);
            }
        }

        public void OnDisable()
        {
            for (int i = 0; i < _children.Count; ++i)
            {
                _children[i].SetActive(false);
            }
        }

        public void AddChild(GameObject inChild)
        {
            _children.Add(inChild);
        }

        public void RemoveChild(GameObject inChild)
        {
            _children.Remove(inChild);
        }
    }
}
