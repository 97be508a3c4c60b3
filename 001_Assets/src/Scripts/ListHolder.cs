/*
 * Switches on every object of one array, or off every object of the other, each through its own
 * public method.
 */
using UnityEngine;

public class ListHolder : MonoBehaviour
{
	public GameObject[] objectsToActivate;
	public GameObject[] objectsToDeActivate;

	public void ActivateObjects()
	{
		foreach (GameObject item in objectsToActivate)
		{
			item.SetActive(true);
		}
	}

	public void DeActivateObjects()
	{
		foreach (GameObject item in objectsToDeActivate)
		{
			item.SetActive(false);
		}
	}
}
