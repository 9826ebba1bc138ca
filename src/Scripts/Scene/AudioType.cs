// The game's audio channels; each one has a volume parameter on the game mixer (AudioUtils).
public enum AudioType
{
    Master,
    Music,
    Cutscene,
    Environment,
    Character,
    UI
}
