// Stands in for Steam's start-up and callback pump: Init signs in one local user (no client, no ownership check), RunCallbacks delivers queued results.
// The user's name comes from STEAM_USER_NAME or the OS user name; the app id from SteamAppId (else 0). No network traffic.
using System;

namespace Steamworks
{
	public static class SteamAPI
	{
		/// <summary>The one signed-in user of this stand-in: a fixed individual account id.</summary>
		internal static readonly CSteamID LocalUser = new CSteamID(0x0110000100000001UL);
		internal static string PersonaName = string.Empty;
		internal static ulong AppId;

		public static bool Init()
		{
			string name = Environment.GetEnvironmentVariable("STEAM_USER_NAME");
			if (string.IsNullOrEmpty(name))
				name = Environment.UserName;
			PersonaName = name;
			ulong.TryParse(Environment.GetEnvironmentVariable("SteamAppId"), out AppId);
			return true;
		}

		public static void RunCallbacks()
		{
			CallbackQueue.Run();
		}
	}
}
