using UnityEngine;

public class CloudKiller : MonoBehaviour {

    //resets the cloud, goes to the other side of the tree.
    //only effects the clouds passing the tree.
    void OnTriggerEnter(Collider other)
    {
        // Only objects tagged Cloud are affected.
        if (other.gameObject.tag == "Cloud")
        {
            // Hides the cloud, moves it to a fixed local position and stops its movement.
            other.transform.GetComponent<Renderer>().enabled = false;
            Cloud cloudy = other.gameObject.GetComponent<Cloud>();        
            other.transform.localPosition = new Vector3(34, 3, 5);
            cloudy.enabled = false;
        }
    }
}
