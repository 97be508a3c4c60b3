/*
 * Wanders the main camera between random points around its starting local position, pausing while
 * the orthographic size is changing. Bobbing and ZoomCheck start each other in turn, so the loop
 * runs for the life of the component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraBobbing : MonoBehaviour
{
    /// <summary>
    /// Only bobDistance gets the default of 1; bobSpeed starts at 0 unless set in the inspector.
    /// </summary>
    public float bobSpeed, bobDistance = 1;
    private Vector3 bobOrigin;

    // Start is called before the first frame update
    void Start()
    {
        bobOrigin = Camera.main.transform.localPosition;
        StartCoroutine(Bobbing());
    }

    IEnumerator Bobbing()
    {
        float xMoveAmount = Random.Range(-bobDistance, bobDistance);
        float zMoveAmount = Random.Range(-bobDistance, bobDistance);
        // Each target lies within ±bobDistance of the origin on x and z but keeps the camera's
        // current y.
        Vector3 desiredBobPos = new Vector3(bobOrigin.x + xMoveAmount,Camera.main.transform.localPosition.y, bobOrigin.z + zMoveAmount);

        while(Camera.main.transform.localPosition != desiredBobPos)
        {
            Camera.main.transform.localPosition = Vector3.MoveTowards(Camera.main.transform.localPosition, desiredBobPos, bobSpeed * Time.deltaTime);

            yield return null;
        }
       
        yield return new WaitForSeconds(0.2f);

        StartCoroutine(ZoomCheck(Camera.main.orthographicSize));
    }  
    
    IEnumerator ZoomCheck(float camSize)
    {
        yield return new WaitForSeconds(1);

        // Bobbing resumes only after the size has stayed the same over a full second.
        if(Camera.main.orthographicSize != camSize)
        {
            StartCoroutine(ZoomCheck(Camera.main.orthographicSize));
        }else
        {
            StartCoroutine(Bobbing());
        }
    }

   
}
