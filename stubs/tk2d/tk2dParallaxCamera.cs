// Stand-in for the tk2d parallax camera script (a 2D Toolkit demo script the project copied in), written for
// this project from the game's callers, not its source. It holds values only: the root position the layers
// are offset from and each layer's speed. Nothing moves or is drawn; ResetOffsets() has nothing to redo.
using UnityEngine;

public class tk2dParallaxLayer
{
	public float speed = 1f;
}

public class tk2dParallaxCamera : MonoBehaviour
{
	/// <summary>Set by the scene: the layers, in the scene's order.</summary>
	public tk2dParallaxLayer[] layers = new tk2dParallaxLayer[0];

	public Vector3 rootPosition;

	public void ResetOffsets()
	{
	}
}
