public static class SoundVOEffects
{
	// Indices into the scene's DialogueAudio clips; the code does not show that array, so they follow the numbers in the names.
	public enum VOSounds
	{
		DougalLilyHitBranch2,
		DougalLilyHitBranch4,
		DougalLilyInShop,
		DougalLilyInShop2,
		DougalLilyInShop3,
		DougalLilyInShop4,
		DougalLilyInShop5,
		DougalLilyInShop9
	}
}
