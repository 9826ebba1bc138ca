using UnityEngine;

// The radial action menu; valueSet while the player holds a choice on it.
public class RadialMenu : MonoBehaviour
{
    static RadialMenu _instance;

    public bool valueSet;

    public static RadialMenu instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<RadialMenu>() ?? new GameObject("RadialMenu").AddComponent<RadialMenu>();
            return _instance;
        }
    }
}
