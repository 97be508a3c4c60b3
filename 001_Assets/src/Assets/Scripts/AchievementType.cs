public static class AchievementType
{
	// Steam ids from SteamStartup: Lily reaching the table with her breakfast is "MadeBreakfast"; getting the oats after distracting Dougal once is "DistractDougalAchievement".
	public const int bf_magic = 9;
	public const int bf_break_the_state = 21;
}
