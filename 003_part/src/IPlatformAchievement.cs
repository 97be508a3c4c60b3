/*
 * An empty marker type: SteamPlatform registers only the SteamAchievement implementations it is
 * given.
 */
namespace Pewter.Platform.Interfaces
{
	public interface IPlatformAchievement
	{
	}
}
