using UnityEngine;

// The radial action menu; valueSet while the player holds a choice on it.
public class RadialMenu : MonoBehaviour
{
    public bool valueSet;

    /// <summary>
    /// Looked up through SingletonManager on every access; not cached here.
    /// </summary>
    public static RadialMenu instance { get { return SingletonManager.Get<RadialMenu>(); } }
}
