// Stand-in for 2D Toolkit's text mesh, written for this project from the game's caller (SynovoDialogue.cs),
// not 2D Toolkit's source. It holds its text; Commit() would rebuild the mesh, and nothing is drawn here.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";

	public void Commit()
	{
	}
}
