// The minimap: it shows the open world or the cave the player is in.
public class MiniMapUI
{
    public static MiniMapUI _inst;
    public static MiniMapUI Get() => _inst ?? (_inst = new MiniMapUI());

    static MiniMapUI()
    {
        UnityEngine.EngineLoop.AddReset(() => _inst = null);
    }

    public bool _showsOpenWorld = true;

    public void ReturnToOpenWorld()
    {
        _showsOpenWorld = true;
    }
}
