// Name only: CameraInputChecker walks the player to the clock (tag "ClockStop"); reached, the clock's animation stops.
public class ClockStopper : WalkOverTo
{
	protected override void Arrived()
	{
		GetComponent<tk2dSpriteAnimator>().Stop();
		FreePlayer();
	}
}
