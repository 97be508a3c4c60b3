/*
 * Judges a bulb puzzle by counting lit sprite renderers. StateCheck does nothing until exactly
 * five bulbs across IncorrectBulbs and CorrectBulbs are lit. Then five correct and no incorrect
 * credits the camera's ArthurRoomMachinePuzzle once, while any other mix schedules DelayResetBulbs
 * and takes back an earlier credit. The correct flag is the shared state that keeps progressCount
 * from being raised or lowered twice.
 */
using UnityEngine;
using System.Collections;
using Pewter.Core;
using System.Linq;

public class BulbCounter : MonoBehaviour
{
	[SerializeField]
	private GameObject[] _allBulbs;
	public GameObject[] IncorrectBulbs;
	public GameObject[] CorrectBulbs;

	public GameObject[] bigBulbs;

	/// <summary>
	/// Set when this counter has added to the machine's progressCount, and cleared when it takes
	/// that back.
	/// </summary>
	public bool correct;

	/// <summary>
	/// Compared position by position with _allBulbs, so it can only match when _allBulbs has
	/// sixteen entries in this order.
	/// </summary>
	private int[] _earthPattern = new[] {0, 0, 0, 1, 0, 1, 0, 0, 0, 1, 1, 0, 1, 0, 0, 0};

	public void StateCheck()
	{

		int howManyIncorrectBulbsAreEnabled = 0;
		int howManyCorrectBulbsAreEnabled = 0;

		// Only a total of exactly five lit bulbs leads to judging; fewer or more leaves everything
		// as it is.
		int totalEnabled = 0;

		// check if any are un lit
		for(int i = 0; i < IncorrectBulbs.Length; i++)
		{
			SpriteRenderer render = IncorrectBulbs[i].GetComponent<SpriteRenderer>();
			if(render.enabled)
			{
				totalEnabled++;
			}
		}

		// check if any are un lit
		for(int i = 0; i < CorrectBulbs.Length; i++)
		{
			SpriteRenderer render = CorrectBulbs[i].GetComponent<SpriteRenderer>();
			if(render.enabled)
			{
				totalEnabled++;
			}
		}
	
		// if they are all lit
		if (totalEnabled == 5)
		{
			for(int i = 0; i < IncorrectBulbs.Length; i++)
			{
				SpriteRenderer render = IncorrectBulbs[i].GetComponent<SpriteRenderer>();
				
				if(render.enabled)
				{
					howManyIncorrectBulbsAreEnabled++;
				}
			}

			for(int i = 0; i < CorrectBulbs.Length; i++)
			{
				SpriteRenderer render = CorrectBulbs[i].GetComponent<SpriteRenderer>();
				
				if(render.enabled)
				{
					howManyCorrectBulbsAreEnabled++;
				}
			}

			ArthurRoomMachinePuzzle machine = Camera.main.GetComponent<ArthurRoomMachinePuzzle>();

			// if we are correct
			if (howManyCorrectBulbsAreEnabled == 5 && howManyIncorrectBulbsAreEnabled == 0)
			{
				// A repeat correct answer, or one given while cellWorking is false, just clears
				// the bulbs.
				if(!correct && machine.cellWorking == true)
				{
					machine.progressCount ++;
					machine.ProgressChanged();
					correct = true;
				}
				else
				{
					StartCoroutine(DelayResetBulbs());
				}
			}
			else
			{
				StartCoroutine(DelayResetBulbs());

				if(correct &&machine.cellWorking == true)
				{
					machine.progressCount --;
					machine.ProgressChanged();
					correct = false;
				}

			}


			// get whole bulb configuration, see if it is the correct pattern for achievement
			int[] currentBulbPattern = _allBulbs.Select(b => b.GetComponent<SpriteRenderer>().enabled ? 1 : 0).ToArray();

			// unlock lucky bulb for sequential correct solution.
			Pewter.Core.Hub.Platform.UnlockAchievement(19, () => {
				return currentBulbPattern.SequenceEqual(_earthPattern);
			});
			
			if (currentBulbPattern.SequenceEqual(_earthPattern))
			{
			}
		
		}
	}

	IEnumerator	DelayResetBulbs()
	{
		// The half-second wait leaves the fifth bulb visible before every renderer, big bulbs
		// included, is turned off.
		yield return new WaitForSeconds(0.5f);
	
		for(int i = 0; i < bigBulbs.Length; i++)
		{
			SpriteRenderer render = bigBulbs[i].GetComponent<SpriteRenderer>();
			render.enabled = false;
		}

		for(int i = 0; i < IncorrectBulbs.Length; i++)
		{
			SpriteRenderer render = IncorrectBulbs[i].GetComponent<SpriteRenderer>();
			render.enabled = false;
		}
	
		for(int i = 0; i < CorrectBulbs.Length; i++)
		{
			SpriteRenderer render = CorrectBulbs[i].GetComponent<SpriteRenderer>();
			render.enabled = false;
		}
	}

}
