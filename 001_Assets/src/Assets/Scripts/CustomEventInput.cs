/*
 * Stores the StandaloneInputModule found on the same GameObject when Start runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomEventInput : MonoBehaviour {

	StandaloneInputModule input;

	void Start ()
	{
		input = GetComponent<StandaloneInputModule>();
	}
}
