// Stand-in for the Uni2D plugin's sprite component, written for this project from the game's caller
// (MoveArea.cs sets SortingOrder). It holds the sorting order; nothing is drawn.
using UnityEngine;

public class Uni2DSprite : MonoBehaviour
{
	public int SortingOrder { get; set; }
}
