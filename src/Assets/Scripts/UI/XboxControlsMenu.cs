using UnityEngine;
using UnityEngine.UI;
using InControl;
using UnityEngine.Audio;
using TalneRex.Manager;

namespace TalneRex.UI
{
    public class XboxControlsMenu : UIWindow
    {
        public GameObject[] typeXboxImages;
        public GameObject[] typePS4Images;
        public GameObject[] typePS5Images;
        public ToggleGroup typeToggleGroup;
        public Toggle[] typeToggles;
        public bool _savePrefs = false;

        public override void OnEnable()
		{
            base.OnEnable();
            // Important! Turn off PlayerODM
            InputActionState._inputActionState.NotUsingPlayerManager();

            switch (SaveManager.Instance._appSettingsData._inputControlType)
            {
                case InputStyle.Xbox:
                    typeToggles[0].isOn = true;
                    
                    break;
                case InputStyle.PS4:
                    typeToggles[1].isOn = true;
                    
                    break;
                case InputStyle.PS5:
                    typeToggles[2].isOn = true;
                    
                    break;
                default:
                    typeToggles[0].isOn = true;
                    break;
            }
        }

        public override void OnDisable()
		{
            // due to when we are connecting and they just turn off the device
            // we don't detect the input type anymore
            // and the window is managed by itself and doesnt get closed.
            // so we will detect and close it.
            UIManager.Instance._checkControllerType = false;
            base.OnDisable();

            if (GameManager.Instance.gameObject.activeInHierarchy == false)
                return;

            // Important! Turn on PlayerODM
            InputActionState._inputActionState.UsingPlayerManager();

            if(_savePrefs)
                SaveManager.Instance.Save_Save(transform.GetSiblingIndex() + 1);
        }

        public override bool ProcessInput(Controls inControl)
        {
            return true;
        }

        public void SelectControlType(int inIndex)
        {
            SaveManager.Instance._appSettingsData._inputControlType = (InputStyle)inIndex;
            _savePrefs = true;
        }
    }
}
