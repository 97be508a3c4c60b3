/*
 * The one global slot for GameSettings. It stays null until something assigns it.
 */
namespace Assets.Scripts.App
{
	public static class GameSettingsContainer
	{
		public static GameSettings Settings;
	}
}
