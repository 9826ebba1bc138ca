using UnityEngine;
using UnityEngine.UI;

// The interaction prompt on screen: the image of the item an interaction needs.
public class PlayerInteractPromptUI : MonoBehaviour
{
    public static PlayerInteractPromptUI instance;

    public Image itemImage;

    public void Awake()
    {
        instance = this;
    }
}
