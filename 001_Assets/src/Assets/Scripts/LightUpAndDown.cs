/*
 * Makes a Light pulse by raising its intensity from min to max and back at speed units per second,
 * optionally after a random start delay.
 */
using UnityEngine;
using System.Collections;

public class LightUpAndDown : MonoBehaviour 
{
	private bool lightingUp;

	public float max;
	public float min;
	public float speed;

	public bool randomStartDelay;
	private bool working;
	// Use this for initialization
	void Start () 
	{
		lightingUp = true;
		GetComponent<Light>().intensity = min;
		if(randomStartDelay)
		{
			StartCoroutine(DelayStart());
		}
		else
		{
			working = true;
		}
	}

	private System.Collections.IEnumerator DelayStart()
	{
		// The int overload excludes the upper bound, so the delay is 0, 1 or 2 whole seconds.
		int timer = Random.Range(0, 3);
		yield return new WaitForSeconds(timer);
		working = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(working)
		{
			if(lightingUp)
			{
				if(GetComponent<Light>().intensity < max)
				{
					GetComponent<Light>().intensity += speed * Time.deltaTime;
					// The direction flips only after crossing a bound, so intensity can overshoot
					// max or min by up to one frame's step.
					if(GetComponent<Light>().intensity >= max)
					{
						lightingUp = false;
					}
				}
			}
			else
			{
				GetComponent<Light>().intensity -= speed * Time.deltaTime;
				if(GetComponent<Light>().intensity <= min)
				{
					lightingUp = true;
				}
			}
		}
	}
}
