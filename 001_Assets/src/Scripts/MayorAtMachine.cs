// Name only: CameraInputChecker walks the player up to the Mayor (tag "MayorAtMachine", ShedSceneManager's ending);
// reached, the Mayor's dialogue (his CustomDialogueHolder) plays.
public class MayorAtMachine : WalkOverTo
{
	protected override void Arrived()
	{
		FreePlayer();
		StartCoroutine(GetComponent<CustomDialogueHolder>().StartTalking());
	}
}
