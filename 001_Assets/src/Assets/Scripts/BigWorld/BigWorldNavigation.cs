using UnityEngine;

public class BigWorldNavigation : MonoBehaviour {
	
	public UnityEngine.AI.NavMeshAgent nav;
	public GameObject target;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Keeps this object's own height, so only the target's x and z steer the agent.
		Vector3 levelPosition = new Vector3(target.transform.position.x, transform.position.y, target.transform.position.z);
		nav.SetDestination(levelPosition);
	}
	
	
}
