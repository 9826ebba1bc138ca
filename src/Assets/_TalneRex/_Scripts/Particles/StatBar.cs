using UnityEngine;

// The HUD's bar of the player's stats; effects hide and show it.
public class StatBar : MonoBehaviour
{
    public static StatBar _instance;

    public static StatBar Instance { get { return _instance; } }

    public void Awake()
    {
        _instance = this;
    }
}
