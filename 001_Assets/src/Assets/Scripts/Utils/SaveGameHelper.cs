namespace Assets.Scripts.Utils
{
	public static class SaveGameHelper
	{
		// GameData follows SavesDisabled and SavesEnabled on the message bus; without a GameData nothing has disabled saving.
		public static bool IsSavingEnabled()
		{
			GameData gameData = GameData.Instance;
			return gameData == null || gameData.SavesEnabled;
		}
	}
}
