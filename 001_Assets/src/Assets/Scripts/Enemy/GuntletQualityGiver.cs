using UnityEngine;

/// <summary>
/// Starts with four slots, each null until a floater is written into it.
/// </summary>
public class GuntletQualityGiver : MonoBehaviour
{
	// Free places are null: EnemyFloater.AttractorPlant and SleepyPlant write each floater into the first one.
	public GameObject[] birrels = new GameObject[4];
}
