using UnityEngine;

public class Cloud : MonoBehaviour {

    public float speed;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Moves along local x at speed units per second, independent of frame rate.
        transform.Translate(speed * Time.deltaTime, 0, 0);

	}
}
