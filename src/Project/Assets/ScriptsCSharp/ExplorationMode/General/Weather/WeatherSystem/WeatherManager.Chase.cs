// Whether the weather chases the player, as a boss (the phoenix) asks.
public partial class WeatherManager
{
    public bool WeatherChase;
}
