using TMPro;
using UnityEngine;

namespace AttributeManager
{
    // A line of text that pops up over the world.
    public class FloatingTextPopup : MonoBehaviour
    {
        public TMP_Text text;

        public void ShowText(string inText)
        {
            text.text = inText;
            gameObject.SetActive(true);
        }
    }
}
