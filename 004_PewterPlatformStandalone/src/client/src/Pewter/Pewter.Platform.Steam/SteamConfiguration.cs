/*
 * Carries the game name that names the save folder and the app id for Steam's restart check.
 */
using Pewter.Platform.Interfaces;

namespace Pewter.Platform.Steam
{
    public class SteamConfiguration : IPlatformConfiguration
    {
        public SteamConfiguration(string gameName, int appId)
        {
            GameName = gameName;
            AppId = appId;
        }

        public string GameName { get; set; }

        public int AppId { get; private set; }
    }
}
