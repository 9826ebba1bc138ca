using System;
using UnityEngine;

// The engine's fixed step for plain listeners, raised by a hidden object that is made on the first listener.
public class EngineCalls : MonoBehaviour
{
    static EngineCalls _instance;
    static Action _onFixedUpdate;

    public static event Action OnFixedUpdateEvent
    {
        add
        {
            if (_instance == null)
            {
                GameObject holder = new GameObject("EngineCalls");
                DontDestroyOnLoad(holder);
                _instance = holder.AddComponent<EngineCalls>();
            }
            _onFixedUpdate += value;
        }
        remove { _onFixedUpdate -= value; }
    }

    void FixedUpdate()
    {
        if (_onFixedUpdate != null)
            _onFixedUpdate();
    }
}
