/*
 * Sets this object's Animator playback speed once at start, either to the fixed setSpeed or to a
 * random value between minRange and maxRange; the random case also enables the Animator after a
 * short random delay.
 */
using UnityEngine;
using System.Collections;

public class AnimationRandomSpeed : MonoBehaviour {

    public float setSpeed;
    public bool random;

    public float minRange;
    public float maxRange;
	// Use this for initialization
	void Start () 
    {
        Animator anim = GetComponent<Animator>();

        if (!random)
        {
            anim.speed = setSpeed;

        }

        if (random)
        {
            float spd = Random.Range(minRange, maxRange);
            anim.speed = spd;

            // Both arguments are ints, so Unity's integer Random.Range returns 0 or 1, because its
            // upper bound is exclusive; the delay is therefore a whole 0 or 1 second.
            float timer = Random.Range(0, 2);
            StartCoroutine(StartDelay(timer));

            
        }
	}

    IEnumerator StartDelay(float timer)
    {
        yield return new WaitForSeconds(timer);
        Animator anim = GetComponent<Animator>();
        anim.enabled = true;
    }
	
	
	
}
