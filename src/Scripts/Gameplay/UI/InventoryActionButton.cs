/*
 * Inventory action button that can switch between two icon sets and be greyed out. GreyOut tints
 * every graphic and the label either grey or a given colour, records the greyed state and sets
 * interactable. UnGreyOut restores the colour block's normal colour and makes the button
 * interactable. Disabling the button always un-greys it.
 */
using TalneRex;
using UnityEngine;
using UnityEngine.UI;

namespace TalneRex.UI
{
    public class InventoryActionButton : MultiImageButton
    {
        public Image[] icons;
        public Image[] alternateIcons;
        public Image fireFill;
        public Text text;
        public InventoryActions.ActionType type;
        public bool _greyedOut;
        public bool IsGreyedOut
        {
            get
            {
                return _greyedOut;
            }
        }

        public void ToggleAlternateIcons(bool inUseAlternate)
        {
            int count = icons.Length;
            // The two sets are mutually exclusive: exactly one of them is active after each call.
            for(int i = 0; i < count; i++)
            {
                icons[i].gameObject.SetActive(!inUseAlternate);
            }
            count = alternateIcons.Length;
            for(int i = 0; i < count; i++)
            {
                alternateIcons[i].gameObject.SetActive(inUseAlternate);
            }
        }

        public void GreyOut(bool inInteractable = false, Color overrideColor = default)
        {
            // default(Color) is transparent black (all components 0), so passing that colour is
            // treated as no override and gives grey.
            if(overrideColor == default)
            {
                overrideColor = Color.grey;
                foreach(Graphic g in Graphics)
                {
                    g.color = Color.grey;
                }
            }
            else
            {
                foreach(Graphic g in Graphics)
                {
                    g.color = overrideColor;
                }
            }

            if(text != null)
                text.color = overrideColor;

            _greyedOut = true;
            // The parameter defaults to false, so a greyed button can't be clicked unless the
            // caller asks for it.
            interactable = inInteractable;
        }

        public void UnGreyOut()
        {
            foreach(Graphic g in Graphics)
            {
                g.color = colors.normalColor;
            }
            if(text != null)
                text.color = colors.normalColor;

            _greyedOut = false;
            interactable = true;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            // A button that is re-enabled therefore always starts in its normal, interactable
            // state.
            UnGreyOut();
        }
    }
}
