/*
 * Keeps one AllUpdates object, made on first access to all and kept across scene loads, whose
 * Update asks each registered link to check for disabling.
 */
using System.Collections.Generic;
using TalneRex.Utility;
using UnityEngine;

namespace TalneRex.Engine
{
    public static class GameUpdate
    {
        // One object that checks, every frame, the links waiting for their object to be disabled.
        public class AllUpdates : MonoBehaviour
        {
            public static GameObject _all;
            public List<LinkEnableAndDisable> CheckDisabled = new List<LinkEnableAndDisable>();

            public static GameObject all
            {
                get
                {
                    // Unity's null check also catches a destroyed object, so a new one is made
                    // then.
                    if (_all == null)
                    {
                        _all = new GameObject("AllUpdates");
                        _all.AddComponent<AllUpdates>();
                        DontDestroyOnLoad(_all);
                    }
                    return _all;
                }
            }

            public void Update()
            {
                // Walks from the end and rechecks the index against the count, so the loop stays
                // in range if the list shrinks while it runs.
                for (int i = CheckDisabled.Count - 1; i >= 0; i--)
                    if (i < CheckDisabled.Count)
                        CheckDisabled[i].CheckDisable();
            }
        }
    }
}
