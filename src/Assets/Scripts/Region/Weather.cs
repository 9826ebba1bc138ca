// Weather switches that scenes set: lightning is held off inside additive scenes.
public static class Weather
{
	public static class LightningEvents
	{
		public static bool AllowLightning = true;
	}
}
