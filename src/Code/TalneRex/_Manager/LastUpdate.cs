/*
 * Relays Unity's Update and LateUpdate to the onLastUpdate and onLastLateUpdate callbacks,
 * skipping any callback with no subscriber.
 */
using System;
using UnityEngine;

namespace TalneRex.Manager
{
    public class LastUpdate : MonoBehaviour
    {
        public Action onLastUpdate;
        public Action onLastLateUpdate;

        public void Update()
        {
            onLastUpdate?.Invoke();
        }

        public void LateUpdate()
        {
            onLastLateUpdate?.Invoke();
        }
    }
}
