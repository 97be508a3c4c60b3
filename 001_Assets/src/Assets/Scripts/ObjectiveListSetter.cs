using UnityEngine;

// The objectives are the notes' hints: wipe the shown hint and solution, then set the problem for the current progress.
public class ObjectiveListSetter : MonoBehaviour
{
	public GameObject hintManager;

	/// <summary>
	/// Hiding first means UpdateHints starts from a cleared display.
	/// </summary>
	public void WipeAllAndSetUp()
	{
		HintManager hints = hintManager.GetComponent<HintManager>();
		hints.HideHints();
		hints.UpdateHints();
	}
}
