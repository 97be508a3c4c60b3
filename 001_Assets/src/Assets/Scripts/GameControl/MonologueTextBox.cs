using UnityEngine;


/// <summary>
/// Start and Update are empty, so this component adds no behaviour.
/// </summary>
public class MonologueTextBox : MonoBehaviour {


	// Use this for initialization
	public void Start () {
	
	}
	void Update()
	{
	}
	
}
