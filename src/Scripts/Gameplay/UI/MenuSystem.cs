using UnityEngine;

// Which menu is the current child of the menus: it takes the selection when it gets the focus.
public class MenuSystem : MonoBehaviour
{
    public static MenuSystem instance => SingletonManager.Get<MenuSystem>();

    public GameObject _menusChild;

    public void SetMenusChild(GameObject inChild)
    {
        _menusChild = inChild;
        TalneRex.H.SetEventSystemObject(inChild);
    }
}
