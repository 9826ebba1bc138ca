using UnityEngine;
using UnityEngine.UI;

// The UI's localized elements that code fills in: the item icon.
public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager _instance;
    public static LocalizationManager Instance => _instance != null ? _instance : (_instance = FindObjectOfType<LocalizationManager>());

    public Image _itemIcon;
}
