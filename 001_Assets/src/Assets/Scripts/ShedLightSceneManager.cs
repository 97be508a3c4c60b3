using Assets.Scripts;
using UnityEngine;

// The only writer of GameProgress.shedLightOn, from which ShedSceneManager rebuilds the shed on the next visit.
public class ShedLightSceneManager : MonoBehaviour
{
	public GameObject ambienceBeforePower;
	public GameObject ambienceAfterLightsOn;
	public GameObject clickDescribeDarkness;

	public void LightGotTurnedOn()
	{
		GameProgress.current.shedLightOn = true;
		SetLightState(true);

		GameObject razerStuff = GameObject.FindGameObjectWithTag("Razer");
		if (razerStuff != null)
		{
			razerStuff.GetComponent<RazerEffect>().SetAllYellow();
		}

		SaveLoad.Save(GameConstants.SaveGameName);
	}

	public void LightsGotTurnedOff()
	{
		GameProgress.current.shedLightOn = false;
		SetLightState(false);

		SaveLoad.Save(GameConstants.SaveGameName);
	}

	// The same objects ShedSceneManager sets from shedLightOn when the shed loads.
	void SetLightState(bool lightOn)
	{
		if (ambienceBeforePower)
		{
			ambienceBeforePower.SetActive(!lightOn);
		}
		if (ambienceAfterLightsOn)
		{
			ambienceAfterLightsOn.SetActive(lightOn);
		}
		if (clickDescribeDarkness)
		{
			clickDescribeDarkness.SetActive(!lightOn);
		}
	}
}
