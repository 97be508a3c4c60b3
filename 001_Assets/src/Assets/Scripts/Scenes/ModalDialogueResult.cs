namespace Assets.Scripts.Scenes
{
	public enum ModalDialogueResult
	{
		Ok,
		Cancel,
		// The dialogue's Ok button carries the "Yes" text and sets Ok; GameMenuManager and PauseMenuUI test Yes.
		Yes = Ok
	}
}
