/*
 * Passes the player's entering and leaving a trigger volume on to BabyBirrelManager.
 */
using UnityEngine;

public class BabyBirrelTrigger : MonoBehaviour
{
	public GameObject babyBirrelManager;
	private BabyBirrelManager manager;

	private void Start()
	{
		manager = babyBirrelManager.GetComponent<BabyBirrelManager>();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			manager.PlayerEnteredArea();
			// Scaling this object up while the player is inside widens the volume, so exit fires
			// only once they are further away.
			transform.localScale = new Vector3(300f, 15f, 300f);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			manager.PlayerLeftArea();
			transform.localScale = new Vector3(115f, 15f, 64f);
		}

	}
}
