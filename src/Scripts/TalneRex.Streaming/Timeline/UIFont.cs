using UnityEngine;

namespace TalneRex.Streaming
{
    // A cutscene's text that takes the current language's font when the cutscene asks.
    public class UIFont : MonoBehaviour
    {
        public Font font;

        public void UpdateFont()
        {
            UnityEngine.UI.Text text = GetComponent<UnityEngine.UI.Text>();
            if (text != null && font != null)
                text.font = font;
        }
    }
}
