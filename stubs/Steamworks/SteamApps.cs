// Stand-in for Steamworks.NET's SteamApps: the game's language answers from a setting, not from a Steam client.
namespace Steamworks
{
	public static class SteamApps
	{
		/// <summary>The language the platform reports (a Steam language name), "english" unless set.</summary>
		public static string GameLanguage = "english";

		public static string GetCurrentGameLanguage()
		{
			return GameLanguage;
		}
	}
}
