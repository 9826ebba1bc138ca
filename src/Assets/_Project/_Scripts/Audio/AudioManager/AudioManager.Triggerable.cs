using TalneRex.Audio;
using UnityEngine;

public partial class AudioManager
{
    public GameObject _hudRootObject;

    // Where the HUD's own sounds play from: one object kept across scenes.
    public GameObject HUDRootObject
    {
        get
        {
            if (_hudRootObject == null)
            {
                _hudRootObject = new GameObject("HUDAudio");
                Object.DontDestroyOnLoad(_hudRootObject);
            }
            return _hudRootObject;
        }
    }

    public TriggerableAudio CreateTriggerableAudio(GameObject inRoot)
    {
        return inRoot.AddComponent<TriggerableAudio>();
    }
}
