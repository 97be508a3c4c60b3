using UnityEngine;

// Name only: CursorManager walks the player here with the Cell (tag "GeneratorSlot"); reached, the Cell goes in.
public class GeneratorSlot : WalkOverTo
{
	public GameObject cellInSlot;

	protected override void Arrived()
	{
		cursor.EmptyCurrentSlot();
		cellInSlot.SetActive(true);
		FreePlayer();
	}
}
