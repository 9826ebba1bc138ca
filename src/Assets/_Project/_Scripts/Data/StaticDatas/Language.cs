namespace TalneRex.Data
{
    // The order matches the language toggles of the language menu.
    public enum Language
    {
        Invalid = -1,
        English,
        French,
        Italian,
        German,
        Spanish,
        Schinese,
        Tchinese,
        Russian,
        Swedish,
        Polish,
        Portuguese,
        Japanese
    }
}
