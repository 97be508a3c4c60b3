/*
 * Pairs a Steam achievement's API name with the integer id that SteamPlatform registers and
 * unlocks it by.
 */
using Pewter.Platform.Interfaces;

namespace Pewter.Platform.Steam
{
    public class SteamAchievement : IPlatformAchievement
    {
        public SteamAchievement(string name, int id)
        {
            Name = name;
            Id = id;
        }

        public string Name { get; private set; }

        public int Id { get; private set; }
    }
}
