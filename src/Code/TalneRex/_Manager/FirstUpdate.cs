/*
 * Relays Unity's Update and LateUpdate to the subscribed callbacks, doing nothing for any callback
 * with no subscriber.
 */
using System;
using UnityEngine;


namespace TalneRex.Manager
{
    public class FirstUpdate : MonoBehaviour
    {
        public Action onFirstUpdate;
        public Action onFirstLateUpdate;
        public Action onSecondLateUpdate;

        public void Update()
        {
            onFirstUpdate?.Invoke();
        }

        public void LateUpdate()
        {
            // Within LateUpdate, onSecondLateUpdate runs before onFirstLateUpdate.
            onSecondLateUpdate?.Invoke();
            onFirstLateUpdate?.Invoke();
        }
    }
}
