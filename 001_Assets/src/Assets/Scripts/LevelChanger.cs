/*
 * Loads nameOfLevelToLoad through the BlacknessFade on blackness. This happens when a clicked-on
 * player sits exactly at desiredPlayerPos, or when a Player-tagged collider enters the trigger
 * with TriggerEnterChange set.
 */
using UnityEngine;

public class LevelChanger : MonoBehaviour 
{
	public string nameOfLevelToLoad;
	public bool clickedOn;
	public GameObject myPlayer;
	public Vector3 desiredPlayerPos;
	public GameObject blackness;
	public bool TriggerEnterChange;
	private bool fadeToBlack;

	void Start ()
	{
	 	blackness.SetActive(true);
	}
	
	void Update ()
	{
		if(clickedOn)
		{
			// An exact zero distance is required, so a player who stops near the point but not on
			// it never triggers the load.
			if(Vector3.Distance(myPlayer.transform.position, desiredPlayerPos) == 0.0f)
			{
				var fade = blackness.GetComponent<BlacknessFade>();
				fade.FadeOutAndLoadLevel(nameOfLevelToLoad);
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Player")
		{
			if(TriggerEnterChange)
			{
				var fade = blackness.GetComponent<BlacknessFade>();
				fade.FadeOutAndLoadLevel(nameOfLevelToLoad);
			}
		}
	}
}
