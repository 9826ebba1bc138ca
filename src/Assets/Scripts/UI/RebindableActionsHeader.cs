/*
 * Holds the header label of a rebinding list: SetActionName and UpdateHeader both write its text,
 * and SetItem only stores the given InputMaster.
 */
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

        public TalneRex.InputSystem.InputMaster _rebind;

        public void SetItem(TalneRex.InputSystem.InputMaster inRebind)
        {
            _rebind = inRebind;
        }

        public void SetActionName(string inName)
        {
            UpdateHeader(inName);
        }
    }
}
