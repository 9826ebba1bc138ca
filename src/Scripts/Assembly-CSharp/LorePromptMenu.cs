using System.Collections;
using System.Collections.Generic;
using TalneRex.UI;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using TalneRex.Manager;

public class LorePromptMenu : UIWindow
{
    [System.Serializable]
    public class LorePrompt
    {
        public string lorePromptName;
        public GameObject lorePrompt;
        public Text loreText;
        public LocalizationText localization;
        public PoolNames.MasterAudioSound showPromptSoundGroup;
        public PoolNames.MasterAudioSound showPromptGenericOpenGroup;
    }

    public LorePrompt[] lorePrompts;
    
    public string saveDataKeyLoreTotalCount;
    

    public string iconPath;
    public bool _menuActive;
    public bool _firstPickup;

    public override void Awake()
    {
       
    }
    
    public void ShowPrompt(string inLoreText, string inLocalizationID, bool inPlaySound, string inLorePromptName)
    {
       
    }

    public override bool ProcessInput(Controls inControl)
    {

        return default(bool);
    }
    public IEnumerator WaitForNextFrame()
    {
        return default(IEnumerator);
    }
    
    public override void OnDisable()
    {
       
    }

    public void FinishPrompt()
    {
       
    }
}
