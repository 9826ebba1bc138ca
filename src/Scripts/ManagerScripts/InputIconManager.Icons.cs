using InControl;
using TalneRex;
using UnityEngine;

// The icons keyed by device and control, as "Keyboard_E_<E>" or "Controller_<controller name>_Action1_<Action1>", and the
// indicator of the key or mouse button an action is bound to, as "<E>": prompts find an icon by a part of its key.
public partial class InputIconManager
{
    public Dict<string, Sprite> inputIcons
    {
        get
        {
            Dict<string, Sprite> icons = new Dict<string, Sprite>();
            foreach (KeyIcon ki in keyIcons)
                icons.Add(InputDeviceClass.Keyboard + "_" + ki.key + "_<" + ki.key + ">", ki.sprite);
            foreach (MouseIcon mi in mouseIcons)
                icons.Add(InputDeviceClass.Mouse + "_" + mi.mouse + "_<" + mi.mouse + ">", mi.sprite);
            string controllerName = InputManager.ActiveDevice.Name;
            foreach (ControlIcon ci in controlIcons)
                icons.Add(InputDeviceClass.Controller + "_" + controllerName + "_" + ci.control + "_<" + ci.control + ">", ci.PlatformSprite);
            return icons;
        }
    }

    public string ControlActionToInd(ControlAction inControlAction)
    {
        foreach (BindingSource binding in Controls.FindPlayerAction(inControlAction).Bindings)
        {
            if (binding is KeyBindingSource key)
                return "<" + key.Control + ">";
            if (binding is MouseBindingSource mouse)
                return "<" + mouse.Control + ">";
        }
        return "";
    }
}
