/*
 * Lore pop-up window holding a set of named prompt panels. ShowPrompt activates the panel whose
 * name matches and fills in its text. It also counts pickups in PlayerPrefs under a configurable
 * key, flags the first one, may play the prompt's sounds and then opens the window. While
 * _menuActive is set, ProcessInput consumes all input and closes on select or cancel; FinishPrompt
 * and OnDisable clear the flag.
 */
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
        base.Awake();
        // A null array is treated as empty so Awake doesn't throw, and every panel starts hidden.
        foreach (LorePrompt prompt in lorePrompts ?? new LorePrompt[0])
            if (prompt.lorePrompt != null)
                prompt.lorePrompt.SetActive(false);
    }
    
    // Shows the named prompt with the lore text (the localized text when an ID is given) and counts the lore found.
    public void ShowPrompt(string inLoreText, string inLocalizationID, bool inPlaySound, string inLorePromptName)
    {
        LorePrompt shown = null;
        foreach (LorePrompt prompt in lorePrompts)
        {
            // Panels that don't match are hidden; with duplicate names every match shows and the
            // last one gets the text.
            bool show = prompt.lorePromptName == inLorePromptName;
            if (prompt.lorePrompt != null)
                prompt.lorePrompt.SetActive(show);
            if (show)
                shown = prompt;
        }
        // An unknown name leaves every panel hidden and returns before the count, the sounds and
        // Open.
        if (shown == null)
            return;

        if (shown.localization != null)
            shown.localization.id = inLocalizationID;
        if (shown.loreText != null)
            shown.loreText.text = string.IsNullOrEmpty(inLocalizationID) ? inLoreText : Localization.Get(inLocalizationID);

        int total = PlayerPrefs.GetInt(saveDataKeyLoreTotalCount, 0);
        // The count is read before it is incremented: a stored 0 becomes 1 and sets _firstPickup
        // to true.
        _firstPickup = total == 0;
        PlayerPrefs.SetInt(saveDataKeyLoreTotalCount, total + 1);

        if (inPlaySound)
        {
            PlaySound(shown.showPromptSoundGroup);
            PlaySound(shown.showPromptGenericOpenGroup);
        }

        _menuActive = true;
        Open();
    }

    public void PlaySound(PoolNames.MasterAudioSound inSound)
    {
        if (inSound != null && inSound.playSound)
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(inSound.group.ToString());
    }

    // While the prompt shows it takes all the input; select or cancel closes it.
    public override bool ProcessInput(Controls inControl)
    {
        if (!_menuActive)
            return false;
        if (inControl.UIAction.Select.WasPressed || inControl.UIAction.Cancel.WasPressed)
            FinishPrompt();
        return true;
    }

    public IEnumerator WaitForNextFrame()
    {
        yield return null;
    }
    
    public override void OnDisable()
    {
        _menuActive = false;
        base.OnDisable();
    }

    public void FinishPrompt()
    {
        _menuActive = false;
        foreach (LorePrompt prompt in lorePrompts)
            if (prompt.lorePrompt != null)
                prompt.lorePrompt.SetActive(false);
        Close(false, true);
    }
}
