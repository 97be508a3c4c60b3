using UnityEngine;

// The cursor that CursorManager.ChangeCursorHover shows over this object, with its own offsets if changeOffSets.
public class CursorChangeOnHover : MonoBehaviour
{
	public Texture2D sprite;
	public bool changeOffSets;
	public int xOffSet;
	public int yOffSet;
}
