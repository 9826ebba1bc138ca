/*
 * Handles language selection and localized labels that update themselves. LanguageMenu maps a
 * toggle group onto the Language enum by array index, writes the choice to the game settings and
 * saves once when the window closes. LocalizationDropdown and LocalizationText subscribe to the
 * language change callback while enabled. They refill their text from Localization when notified,
 * or on enable when their cached language is out of date.
 */
using TalneRex.Data;
using TalneRex.Tutorial;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TalneRex.UI
{
    public class LanguageMenu : UIWindow
    {
        [Tooltip("All language selections. The order need to match Language Enum")]
        public Toggle[] languageToggles;
      
        public bool _justFocus;
        public bool _savePrefs;

        public override void Focus()
        {
            base.Focus();

            // Later focuses only resync the toggle; the first focus also falls back to English
            // when GameSettings is missing.
            if (_initialize)
            {
                languageToggles[(int)GameSettings.Instance.Language].isOn = true;
                UIReset.Set();
                return;
            }

            _initialize = true;

            // While set, SelectLanguage ignores calls caused by setting isOn below.
            _justFocus = true;

            if(GameSettings.Instance!=null)
                languageToggles[(int)GameSettings.Instance.Language].isOn = true;
            else
                languageToggles[(int)Language.English].isOn = true;

            _justFocus = false;
        }

        public override void OnDisable()
        {
            // Saves only if a language was picked while the window was open.
            if(_savePrefs)
                GameSettings.Instance.Save();

            _savePrefs = false;
            base.OnDisable();
        }

        /// <summary>
        /// The language becomes the array index of the first active toggle in the first toggle's
        /// group, so the toggles must be ordered like the Language enum.
        /// </summary>
        public void SelectLanguage(bool inOn)
        {
            // Only calls with inOn true act, and none act before the first focus or while Focus
            // syncs the toggle.
            if (!_initialize||_justFocus||!inOn) return;

            //Change language logic
            GameSettings.Instance.Language = 
                (Language)Array.IndexOf(this.languageToggles, languageToggles[0].group.ActiveToggles().FirstOrDefault());

            _savePrefs = true;
        }
    }

    public class LocalizationDropdown : MonoBehaviour
    {
        [Tooltip("Localization LID")]
        public string[] id;
        [Tooltip("Will the text change right away when we change the language without close the menu")]
        public bool dynamic;

        public Language _language;
        public Dropdown _dropdown;

        public void Awake()
        {
            _dropdown = GetComponentInChildren<Dropdown>();
        }

        public void OnEnable()
        {
            if (GameSettings.Instance != null)
                GameSettings.Instance.LanguageChangeCallback += OnLanguageChange;

            if (_language != GameSettings.Instance.Language)
                OnLanguageChange(GameSettings.Instance);
        }

        public void OnDisable()
        {
            if (GameSettings.Instance != null)
                GameSettings.Instance.LanguageChangeCallback -= OnLanguageChange;
        }

        public void OnLanguageChange(SDLocalization inSD)
        {
            if (_dropdown != null)
            {
                // Options pair with ids by index; on a count mismatch the component disables
                // itself and leaves the option text as it is.
                if (id.Length != _dropdown.options.Count)
                {
                    enabled = false;
                    return;
                }

                for (int _i = 0; _i < id.Length; _i++)
                {
                    _dropdown.options[_i].text = Localization.Get(id[_i]);
                }

                _language = GameSettings.Instance.Language;
            }
        }
    }

    public class LocalizationText : MonoBehaviour
    {
        [Tooltip("Localization LID")]
        public string id;
        [Tooltip("Will the text change right away when we change the language without close the menu")]
        public bool dynamic;

        public Language _language;
        public Text _uiText;
        public TextMesh _meshText;
        public bool _firstRun;

        public void ForceUpdate(bool inRunOnEnable)
        {
            // True re-runs OnEnable, which refreshes the text if the cached language is stale;
            // false only re-reads the Text and TextMesh components.
            if (inRunOnEnable)
                OnEnable();
            else
                Awake();
        }

        public void Awake()
        {
            _uiText = GetComponent<Text>();
            _meshText = GetComponent<TextMesh>();
        }

        public void OnEnable()
        {
            if (GameSettings.Instance != null)
                GameSettings.Instance.LanguageChangeCallback += OnLanguageChange;

            if (_language != GameSettings.Instance.Language)
                OnLanguageChange(GameSettings.Instance);
        }

        public void OnDisable()
        {
            if (GameSettings.Instance != null)
                GameSettings.Instance.LanguageChangeCallback -= OnLanguageChange;
        }

        public void OnLanguageChange(SDLocalization inSD)
        {
            if (_meshText != null)
            {
                _meshText.text = Localization.Get(id) ;
                // _language is set only when a text component exists, so an object with neither
                // calls this again on each enable.
                _language = GameSettings.Instance.Language;
            }
            if (_uiText != null)
            {
                // Dynamic labels pass the localized string through TutorialDynamicText.Replace,
                // but only in play mode.
                _uiText.text = (dynamic&&Application.isPlaying )? TutorialDynamicText.Replace(Localization.Get(id)) : Localization.Get(id);
                _language = GameSettings.Instance.Language;
            }
        }
    }
}
