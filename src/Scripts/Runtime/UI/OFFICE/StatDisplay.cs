/*
 * Drives one UI row that shows a passive ability's icon, the player's current value for the stat
 * it affects, and an optional signed change with a good or bad arrow. Populate swaps in the
 * addressable icon sprite, whose load completes in SpriteLoaded, and then fills the text and
 * arrows. Unpopulate releases the sprite so that the next Populate loads again. For damage-type
 * passives, _isDamage reverses the sense of good and bad in both helper methods, so Populate must
 * set it before calling them.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class StatDisplay : MonoBehaviour
{
    public Image image;
    public Text currentStat;
    public Image increaseIcon;
    public Image decreaseIcon;
    public Text deltaChangeText;

    public RectTransform _cacheRect;
    public TalneRex.Manager.AddressableCount<Sprite> _sprite;
    public bool _isDamage;
    public PassiveType _passiveType;

    #region Member_Get

    public RectTransform CacheRect
    {
        get
        {
            return _cacheRect;
        }
    }

    public bool IsDamage
    {
        get
        {
            return _isDamage;
        }
    }

    public PassiveType PassiveType
    {
        get
        {
            return _passiveType;
        }
    }

    #endregion

    #region Functions

    public void Awake()
    {
        _cacheRect = GetComponent<RectTransform>();
    }

    public void SetIncreaseOrDecreaseArrow(int inCurrentValue, int inNewValue)
    {
        increaseIcon.gameObject.SetActive(false);
        decreaseIcon.gameObject.SetActive(false);
        if (inNewValue == inCurrentValue)
            return;
        bool isGood = inNewValue > inCurrentValue;

        // Damage stats invert the result: for example, going from 10 to 12 gives isGood true,
        // which flips to false, so only the decrease arrow shows.
        if (_isDamage)
            isGood = !isGood;

        increaseIcon.gameObject.SetActive(isGood);
        decreaseIcon.gameObject.SetActive(!isGood);
    }

    public void SetIncreaseOrDecreaseDelta(int inCurrentValue, int inNewValue)
    {
        // For example, current 10 and new 7 give delta -3 and text made of a bold minus sign
        // followed by 3. A delta of 0 is written as plus 0 and counts as not good, or as good for
        // damage stats.
        int delta = inNewValue - inCurrentValue;

        bool isGood = delta > 0;

        if (_isDamage)
            isGood = !isGood;

        string deltaString = "";
        deltaChangeText.color = DataDepot.GetColor(isGood ? ColorNameIndex.DialoguePlayerText : ColorNameIndex.CostNotMetText);
        if (delta < 0)
            deltaString += "<b>-</b>";
        else
            deltaString += "<b>+</b>";
        deltaString += System.Math.Abs(delta).ToString("F0");
        deltaChangeText.text = deltaString;
    }

    public bool Populate(TalneRex.Manager.AddressableCount<Sprite> inSprite, PassiveType inPassiveType, float inAmount)
    {
        // Returns false without touching any UI when the same sprite handle is already shown, so
        // callers can tell that a refresh was skipped.
        if (_sprite != null && _sprite == inSprite)
            return false;

        // Releasing before overwriting keeps this row holding at most one sprite handle;
        // SpriteLoaded later assigns image.sprite from the delivered handle.
        if (_sprite != null)
        {
            AddressableManager.Instance.Release(_sprite);
        }
        _sprite = inSprite;
        AddressableManager.Instance.GetResource<Sprite>(_sprite, SpriteLoaded);

        _isDamage = false;
        switch (inPassiveType)
        {
            case PassiveType.OnFire:
                // OnFire shows only the icon: the text and arrows are hidden, and _isDamage is
                // true only when inAmount exceeds 1.
                _isDamage = inAmount > 1f;
                currentStat.gameObject.SetActive(false);
                deltaChangeText.gameObject.SetActive(false);
                increaseIcon.gameObject.SetActive(false);
                decreaseIcon.gameObject.SetActive(false);
                break;
            default:
                currentStat.gameObject.SetActive(true);
                int startAmount = 0;
                switch (inPassiveType)
                {
                    case PassiveType.AdeptFighter:
                        // Weapon damage passives multiply the data modifier by the tweak value and
                        // truncate toward zero; these also set _isDamage.
                        startAmount = (int)(DataDepot.GlobalDamageModifier * TalneRex.Tweak.playerStats.globalDamageMod);
                        _isDamage = true;
                        break;
                    case PassiveType.SwordMaster:
                        startAmount = (int)(DataDepot.SwordDamageModifier * TalneRex.Tweak.playerStats.swordDamageMod);
                        _isDamage = true;
                        break;
                    case PassiveType.WayOfTheAxe:
                        startAmount = (int)(DataDepot.AxeDamageModifier * TalneRex.Tweak.playerStats.axeDamageMod);
                        _isDamage = true;
                        break;
                    case PassiveType.BuiltLikeARockWall:
                        startAmount = (int)(DataDepot.HammerDamageModifier * TalneRex.Tweak.playerStats.hammerDamageMod);
                        _isDamage = true;
                        break;
                    case PassiveType.SpearHead:
                        startAmount = (int)(DataDepot.SpearDamageModifier * TalneRex.Tweak.playerStats.spearDamageMod);
                        _isDamage = true;
                        break;
                    case PassiveType.RangeMaster:
                        startAmount = (int)(DataDepot.RangedDamageModifier * TalneRex.Tweak.playerStats.rangedDamageMod);
                        _isDamage = true;
                        break;
                    case PassiveType.MoreMeatThanBone:
                        startAmount = (int)(DataDepot.HealthAdditional + TalneRex.Tweak.playerStats.baseHealth);
                        break;
                    case PassiveType.NimbleFeet:
                        // Move speed is summed and scaled by 100, so a total of 0.15 displays as
                        // 15.
                        startAmount = (int)((DataDepot.MoveSpeedModifier + TalneRex.Tweak.playerStats.moveSpeedMod) * 100f);
                        break;
                    case PassiveType.StaminaCore:
                        startAmount = (int)(DataDepot.StaminaAdditional + TalneRex.Tweak.playerStats.baseStamina);
                        break;
                }

                Generic_Functions.SetText(currentStat, startAmount.ToString("F0"));
                if (inAmount != 0f)
                {
                    // The value is parsed back from the text just written, so current equals
                    // startAmount here. For example, startAmount 120 and inAmount 15.7 give
                    // newAmount 135 after truncation, a delta of +15.
                    int current = Generic_Functions.FromStringToInt(currentStat.text);
                    int newAmount = (int)(current + inAmount);
                    if (_isDamage && inAmount != 0f)
                    {
                        // Damage stats recompute from startAmount and tint the stat text with
                        // DialoguePlayerText when the value rises and CostNotMetText otherwise.
                        // The delta text and arrows then apply the inverted sense through
                        // _isDamage.
                        newAmount = (int)(startAmount + inAmount);
                        currentStat.color = DataDepot.GetColor(newAmount > current ? ColorNameIndex.DialoguePlayerText : ColorNameIndex.CostNotMetText);
                    }
                    SetIncreaseOrDecreaseDelta(current, newAmount);
                    Generic_Functions.TurnOn(deltaChangeText.gameObject);
                    SetIncreaseOrDecreaseArrow(current, newAmount);
                }
                else
                {
                    currentStat.color = Color.white;
                    Generic_Functions.TurnOff(deltaChangeText.gameObject);
                    Generic_Functions.TurnOff(decreaseIcon.gameObject);
                    Generic_Functions.TurnOff(increaseIcon.gameObject);
                }
                break;
        }
        return true;
    }

    public void Unpopulate()
    {
        // Nulling the handle after release lets the next Populate load any sprite, including the
        // one just released.
        if(_sprite != null)
        {
            AddressableManager.Instance.Release(_sprite);
            _sprite = null;
        }

        // Without a UIManager instance the row's widgets are left as they are, and only the sprite
        // is released.
        if (UIManager.Instance == null) return;
        Generic_Functions.TurnOff(deltaChangeText.gameObject);
        Generic_Functions.TurnOff(decreaseIcon.gameObject);
        Generic_Functions.TurnOff(increaseIcon.gameObject);
    }

    public void SpriteLoaded(TalneRex.Manager.AddressableCount<Sprite> inAddressableCount)
    {
        // Each delivered sprite hides the delta and arrows again when a UIManager exists, and
        // reassigns the Good and Bad icons from DataDepot.gameIcons.
        if (UIManager.Instance != null)
        {
            Generic_Functions.TurnOff(deltaChangeText.gameObject);
            Generic_Functions.TurnOff(decreaseIcon.gameObject);
            Generic_Functions.TurnOff(increaseIcon.gameObject);
        }
        Sprite goodspr = DataDepot.gameIcons[(int)GameIconsFileIndex.Good];
        Sprite badspr = DataDepot.gameIcons[(int)GameIconsFileIndex.Bad];
        increaseIcon.sprite = goodspr;
        decreaseIcon.sprite = badspr;
        image.sprite = inAddressableCount.Resource;
    }

    #endregion
}
