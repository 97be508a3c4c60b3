/*
 * Moves and zooms the main camera toward set values each frame, optionally keeping parallax
 * cameras in step, and deactivates itself once both are reached exactly. With triggerBased set it
 * stays idle until the player enters its collider.
 */
using UnityEngine;

public class CameraCustomMove : MonoBehaviour
{
    public Vector3 desiredPosition;
    public int desiredZoom;
    public float moveSpeed, zoomSpeed;
    public bool zoomIn;
    public bool usingParallax;
    public GameObject[] cameras;

    public bool triggerBased;

    void Update()
    {
        if(triggerBased)
        {
            return;
        }

        if(Camera.main.transform.position != desiredPosition)
        {
            Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, desiredPosition, moveSpeed * Time.deltaTime);
        }

       if(zoomIn)
       {
           // zoomIn only ever shrinks the size; if the camera is already at or below desiredZoom,
           // the else branch snaps it straight to the target. For size 10, target 6 and zoomSpeed
           // 2 this takes about 2 s, and the frame that passes 6 is corrected on the next.
           if(Camera.main.orthographicSize > desiredZoom)
           {
                Camera.main.orthographicSize -= zoomSpeed * Time.deltaTime;
                if(usingParallax)
                {
                    foreach(GameObject cam in cameras)
                    {
                        // Parallax cameras receive the same delta, so any gap they had with the
                        // main camera holds until the snap.
                        cam.GetComponent<Camera>().orthographicSize -= zoomSpeed * Time.deltaTime;
                    }
                }
           }
           else
            {
                // Snapping makes the exact comparison at the end succeed.
                Camera.main.orthographicSize = desiredZoom;

                if(usingParallax)
                {
                    foreach(GameObject cam in cameras)
                    {
                        cam.GetComponent<Camera>().orthographicSize = desiredZoom;
                    }
                }
            }
       }

       if(!zoomIn)
       {
           if(Camera.main.orthographicSize < desiredZoom)
           {
                Camera.main.orthographicSize += zoomSpeed * Time.deltaTime;

                if(usingParallax)
                {
                    foreach(GameObject cam in cameras)
                    {
                        cam.GetComponent<Camera>().orthographicSize += zoomSpeed * Time.deltaTime;
                    }
                }
           }
           else
            {
                Camera.main.orthographicSize = desiredZoom;

                if(usingParallax)
                {
                    foreach(GameObject cam in cameras)
                    {
                        cam.GetComponent<Camera>().orthographicSize = desiredZoom;
                    }
                }
            }
       }

       if(Camera.main.transform.position == desiredPosition && Camera.main.orthographicSize == desiredZoom)
       {
           gameObject.SetActive(false);
       }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.transform.tag == "Player" && triggerBased)
        {
            triggerBased = false;
            // Disabling the collider keeps later entries from firing again.
            GetComponent<Collider>().enabled = false;
        }
    }
}
