public enum Achievement
{
	// Lily ropes the monster with the vine, then jumps (MonsterAreaSceneManager.AfterLasso, LilyJumped): of the Steam ids no call uses, "MonsterDraggedOffCliff".
	LilyToSaveSynovo = 17
}
