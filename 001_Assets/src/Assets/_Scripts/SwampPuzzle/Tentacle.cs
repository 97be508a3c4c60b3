using UnityEngine;

public class Tentacle : MonoBehaviour {
	public GameObject Monster;

	//This will hit with a weapon we swing between
	public void HitWithSword()
	{
		LakeMonsterManager manager = Monster.GetComponent<LakeMonsterManager> ();
		manager.HitTentacle ();
	}
}
