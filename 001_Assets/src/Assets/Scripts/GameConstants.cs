/*
 * Scene names, the game's name and the save file name, which scene managers pass to SaveLoad.Save.
 */
namespace Assets.Scripts
{
	public static class GameConstants
	{
		public const string GameName = "Synovo";
		public const string SplashScreen = "SplashScreen";
		public const string LoadingScene = "LoadingScene";
		public const string MenuScene = "Menu";
		public const string Credits = "Credits";
		public const string SaveGameName = "savedGames.gd";
	}
}
