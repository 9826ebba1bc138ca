/*
 * Holds the save-data key, localization ID, prompt name and button, set in the Inspector, for one
 * lore note.
 */
using UnityEngine;
using TalneRex.UI;
using UnityEngine.UI;

public class NoteButton : MonoBehaviour
{
    public string saveDataKey;
    public string localizationID;
    public string lorePromptName;

    public Button loreButton;
    
    public void OnEnable()
    {
      
    }

    public void ShowLore()
    {
        
    }
}
