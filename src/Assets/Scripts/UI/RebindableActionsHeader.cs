using UnityEngine;
using UnityEngine.UI;

namespace TalneRex.UI
{
    public class RebindableActionsHeader : MonoBehaviour
    {
        public float width;
        public float height;
        public Text header;
        public LocalizationText localization;

        public void UpdateHeader(string inHeader)
        {
            header.text = inHeader;
        }
    }
}
