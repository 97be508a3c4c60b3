using UnityEngine;

// Name only: CursorManager walks Lily here with the Rope that Trap gives her (tag "GiantBug"); reached, the rope is tied on.
public class RopeAttach : WalkOverTo
{
	public GameObject attachedRope;

	protected override void Arrived()
	{
		cursor.EmptyCurrentSlot();
		attachedRope.SetActive(true);
		FreePlayer();
	}
}
