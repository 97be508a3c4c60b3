/*
 * Carries the configuration passed to IPlatform.Initialize, which is only a settable game name.
 */
namespace Pewter.Platform.Interfaces
{
	public interface IPlatformConfiguration
	{
		string GameName { get; set; }
	}
}
