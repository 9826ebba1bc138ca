// The game's configuration record: when a new game's day starts.
public partial class GameData
{
    public class GameTime
    {
        // Time of day (hours) a new game starts at: six in the morning.
        public float gameStartTime = 6f;
    }

    public class InfoWarningText
    {
        public string text_world_object_convert_not_found = "No world object to convert to: ";
        public string location_description_no_ammo = "No ammunition";
    }

    public class MenuText
    {
        public string notification_inventory = "Inventory";
    }

    public class ConfigRecord
    {
        public GameTime game_time = new GameTime();
        public InfoWarningText InfoWarning = new InfoWarningText();
        public MenuText Menu = new MenuText();
    }

    public static readonly ConfigRecord CR = new ConfigRecord();
}
