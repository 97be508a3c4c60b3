/*
 * Keeps the camera over a target inside a rectangular x/z bound, switches music and plays short
 * shakes. Shake is started and chained by name, with shakeCount and direction shared across the
 * chain, and ShakeShakeShakeSeniora clears followTarget so Update does not overwrite the offsets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFollow : MonoBehaviour
{

    public GameObject target;
    public bool followTarget;
    public float top, bottom, right, left;
    private int shakeCount;
    public int amountOfShakes;
    public int shakeViolence;
    public int direction;
    public AudioSource music;
    public bool controlUpDown;
    public float yHeight;
    public AudioSource canyonMusic, introMusic;
    public GameObject currentZoomChanger, currentBumper;
	// Use this for initialization
    void Start ()
    {
        yHeight = transform.position.z;
    }

    public void NewSong()
    {
        canyonMusic.Play();
        introMusic.Stop();
    }

	// Update is called once per frame
	void Update ()
    {
        if(followTarget)
        {
            if(!controlUpDown)
            {
                // x and z follow the target clamped to left..right and bottom..top; y keeps the
                // camera's own height.
                transform.position = new Vector3(Mathf.Clamp(target.transform.position.x, left, right), transform.position.y, Mathf.Clamp(target.transform.position.z,bottom,top));
            }
            else
            {
                transform.position = new Vector3(Mathf.Clamp(target.transform.position.x, left, right), transform.position.y, Mathf.Clamp(target.transform.position.z,bottom,top));
            }
        }
	}
   

        
    

    public void ShakeShakeShakeSeniora() //left right
    {
        followTarget = false;
        direction = 1;
        StartCoroutine("Shake");
    }

    public void ShakeDiagonal()
    {
        // A zero count is raised to 8 here; the left-right shake has no such default, so with 0 it
        // makes a single offset.
        if(amountOfShakes == 0)
        {
            amountOfShakes = 8;
        }

        direction = 2;
        StartCoroutine("Shake");
    }

    IEnumerator Shake()
    {
        if(shakeViolence == 0)
        {
            shakeViolence = 1;
        }
        switch (direction)
        {
            case 1:
                transform.position = new Vector3(transform.position.x - shakeViolence, transform.position.y, transform.position.z);
                break;
            case -1:
                transform.position = new Vector3(transform.position.x + shakeViolence, transform.position.y, transform.position.z);
                break;
            case 2:
                transform.position = new Vector3(transform.position.x - shakeViolence, transform.position.y - shakeViolence, transform.position.z);
                break;
            case -2:
                transform.position = new Vector3(transform.position.x + shakeViolence, transform.position.y + shakeViolence, transform.position.z);
                break;
        }
        yield return new WaitForSeconds(.03f);
        if (shakeCount < amountOfShakes)
        {
            shakeCount += 1;
            // Flipping the sign alternates the offset, e.g. 2 then -2 moves down-left and then
            // back up-right.
            direction = direction * -1;
            StartCoroutine("Shake");
        }
        if (shakeCount >= amountOfShakes)
        {
            shakeCount = 0;
            // Stopping by name ends every Shake on this component, including one just started
            // above. With amountOfShakes 8, the call that raises shakeCount to 8 starts a ninth
            // Shake, which makes its offset before its first yield and is then stopped here,
            // giving nine offsets and resetting shakeCount to 0.
            StopCoroutine("Shake");
        }
    }
}
