using UnityEngine;

// Only Tentacle.HitWithSword calls in, without saying which tentacle was hit: each hit counts against the
// monster, and enough hits pull all its tentacles back.
public class LakeMonsterManager : MonoBehaviour
{
	public GameObject[] tentacles = new GameObject[0];
	public int hitsToDriveOff = 1;
	public int hits;
	public bool drivenOff;
	public GameObject sfxHolder;
	public int hitSound;

	public void HitTentacle()
	{
		if (drivenOff)
		{
			return;
		}
		hits++;
		if (sfxHolder)
		{
			sfxHolder.GetComponent<SFXManager>().PlayDesiredSound(hitSound);
		}
		if (hits >= hitsToDriveOff)
		{
			drivenOff = true;
			foreach (GameObject tentacle in tentacles)
			{
				tentacle.SetActive(false);
			}
		}
	}
}
