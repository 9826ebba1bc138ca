using UnityEngine;

namespace TalneRex.Data
{
    /// <summary>
    /// The option settings as they stand, for the save file: the options menu keeps them in the player prefs.
    /// </summary>
    public class OptionManager
    {
        public static OptionManager _instance;
        public OptionSave _optionSave = new OptionSave();

        public static OptionManager Get()
        {
            if (_instance == null)
                _instance = new OptionManager();
            return _instance;
        }

        public OptionSave SaveOption()
        {
            OptionsLogic options = Object.FindObjectOfType<OptionsLogic>(true);
            if (options != null)
                options.SaveForFeedback(_optionSave);
            return _optionSave;
        }
    }
}
