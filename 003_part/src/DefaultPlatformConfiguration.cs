/*
 * Holds a platform configuration that stores only the game name given at construction.
 */
namespace Pewter.Platform.Interfaces
{
	public class DefaultPlatformConfiguration : IPlatformConfiguration
	{
		public DefaultPlatformConfiguration(string gameName)
		{
			GameName = gameName;
		}

		public string GameName { get; set; }
	}
}
