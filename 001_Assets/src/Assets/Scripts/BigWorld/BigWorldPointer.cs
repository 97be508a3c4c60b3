/*
 * On each left mouse press, casts a ray up to 500 units; if it hits a Background-tagged object,
 * moves Target to the hit point, keeping Target's height.
 */
using UnityEngine;
using Assets.Scripts.Utils;
using Zenject;

public class BigWorldPointer : MonoBehaviour {
	
	public GameObject Target;
	RaycastHit hit;
	[Inject] private InputWrapper _inputWrapper;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	if (_inputWrapper.GetKeyDown(KeyCode.Mouse0))
	{
		Ray ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
		if (Physics.Raycast(ray, out hit, 500))
		{
			if (hit.transform.tag == "Background")
			{
				Target.transform.position = new Vector3(hit.point.x, Target.transform.position.y, hit.point.z);
			}
		}
	}
	
	}
}
