/*
 * Moves the player and the main camera when the player enters this trigger. Optionally it also
 * resizes cameras, changes the real-time scaling bounds and changes the inventory click area.
 * Another CameraBumpMove is told to stop before the camera is placed. The player is moved by
 * disabling the NavMeshAgent, writing the position and enabling the agent again.
 */
using UnityEngine;

public class MovePlayerAndCamera : MonoBehaviour {
    public Vector3 newCameraPos;
    public Vector3 newPlayerPos;
    public bool changeCameraSize;
    public float desiredCameraSize;
    public GameObject[] allCameras;
    public GameObject otherBumpCameraMover;
    public bool changeScale;
    public float newMin;
    public float newMax;
    public float newHighestWalkSpot;
    public float newScaleRate;
    public GameObject Scaler;
    public bool resetOffSets;
    public bool changeInventoryClickArea;
    public GameObject newClickArea;
    public GameObject inventoryManager;

    // Use this for initialization
    void Start () {
	
	}

    void OnTriggerEnter (Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            if (changeInventoryClickArea)
            {
                InventoryManager invManag = inventoryManager.GetComponent<InventoryManager>();
                invManag.ClickSpot = newClickArea;
            }

            if(otherBumpCameraMover != null)
            {
                CameraBumpMove otherScript = otherBumpCameraMover.GetComponent<CameraBumpMove>();
                otherScript.StopMoving();
            }

            Camera.main.transform.position = newCameraPos;
            if (changeCameraSize)
            {
                // Only cameras listed in allCameras are resized; the main camera changes size only
                // if it is in the list.
                foreach (GameObject cur in allCameras)
                {
                    cur.GetComponent<Camera>().orthographicSize = desiredCameraSize;
                }
            }

            SynovoBigWorldMovement agent = other.GetComponent<SynovoBigWorldMovement>();
            // The agent is disabled while the transform is written and re-enabled afterwards, so
            // it starts from the new point. endDestination is set to that same point.
            agent.nav.enabled = false;
            agent.endDestination = newPlayerPos;
            other.gameObject.transform.position = newPlayerPos;
            agent.nav.enabled = true;

            // Overwrites all four RealTimeScaling values at once with the values configured on
            // this trigger.
            if(changeScale)
            {
                RealTimeScaling scaler = Scaler.GetComponent<RealTimeScaling>();

                scaler.minSize = newMin;
                scaler.maxSize = newMax;
                scaler.HighestWalkSpot = newHighestWalkSpot;
                scaler.scaleRate = newScaleRate;

            }

            if (resetOffSets)
            {
                tk2dParallaxCamera camera = Camera.main.GetComponent<tk2dParallaxCamera>();
                camera.ResetOffsets();
            }
            
        }
    }
}
