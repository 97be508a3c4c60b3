using UnityEngine;

// CameraInputChecker.HitMonsterRopeGrab walks the player to the monster's rope; reached, the player takes it up as the
// InputPopUp "MonsterRope" does, through CameraInputChecker.HitRopeUse (the cursor becomes the rope).
public class BugRope : WalkOverTo
{
	protected override void Arrived()
	{
		CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
		if (!cursor.FindIfControllerIsBeingUsed())
		{
			checker.UnFreezePlayerInput();
		}
		checker.HitRopeUse();
	}
}
