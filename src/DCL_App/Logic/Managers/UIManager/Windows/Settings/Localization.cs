using TalneRex.Data;

// The text of a localization ID in the current language; the ID itself when the table has no such record.
public static class Localization
{
    public static string Get(string inLID)
    {
        if (string.IsNullOrEmpty(inLID))
            return "";
        string text = GameSettings.Instance.GetLocalization(inLID, false);
        return string.IsNullOrEmpty(text) ? inLID : text;
    }
}

public static class Locale
{
    public static string GetEnumText(string inTable, string inKey) => Localization.Get(inKey);
    public static string Replace(string inText, string inOld, string inNew) => inText.Replace(inOld, inNew);
    public static string GetCharacterName(int inCharacterID) => Localization.Get("CHARACTER_" + inCharacterID);
}
