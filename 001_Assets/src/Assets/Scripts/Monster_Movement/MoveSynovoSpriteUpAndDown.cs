/*
 * Sets the depth of an animation object each frame from what lies straight below this object. A
 * 3-unit downward ray looks for a collider tagged Twiggy. On a hit, the Twiggy object is
 * remembered and z is set to -1. If this object is lower than the remembered Twiggy, or the ray
 * hits nothing, z is set to -1.5.
 */
using UnityEngine;

public class MoveSynovoSpriteUpAndDown : MonoBehaviour {
    RaycastHit hit;
    public GameObject myAnimation;
    GameObject twiggy;

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        Physics.Raycast(transform.position, new Vector3(0, -1, 0), out hit, 3f);

        // Raycast always assigns hit, so a null transform means the ray found nothing this frame.
        if (hit.transform)
        {
            if (hit.transform.tag == "Twiggy")
            {
                twiggy = hit.transform.gameObject;
                myAnimation.transform.position = new Vector3(myAnimation.transform.position.x, myAnimation.transform.position.y, -1f);
            }

            // twiggy persists between frames, so once seen, the height comparison keeps running
            // whenever the ray hits any collider.
            if (twiggy != null)
            {
                if (transform.position.y < twiggy.transform.position.y)
                {
                    myAnimation.transform.position = new Vector3(myAnimation.transform.position.x, myAnimation.transform.position.y, -1.5f);
                }
            }
        }
        else
        {
            myAnimation.transform.position = new Vector3(myAnimation.transform.position.x, myAnimation.transform.position.y, -1.5f);
        }


  
    }



}
