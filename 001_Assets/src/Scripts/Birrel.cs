// Name only: CameraInputChecker walks the player up to the birrel (tag "Birrel"); reached, it flies off.
public class Birrel : WalkOverTo
{
	protected override void Arrived()
	{
		FreePlayer();
		gameObject.SetActive(false);
	}
}
