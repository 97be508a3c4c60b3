/*
 * Holds voice-line clips assigned in the Inspector and plays any of them on one shared
 * AudioSource. Callers choose the clip and pass it to PlayFile; nothing in the class picks or
 * orders the lines itself.
 */
using UnityEngine;

public class AudioLineHolder : MonoBehaviour {

	public AudioClip CrackOfDawn;
	public AudioClip ICouldntLeave;
	public AudioClip MyBootsWereNearby;
	public AudioClip BootsOnInBed;
	public AudioClip IKnewICouldFindAUseForTheStick;
	public AudioClip EvenWithTheStick;
	public AudioClip MorningDougal;
	public AudioClip HeyDougalGiveMeTheStickBoy;
	public AudioClip IfIWasGoingToGetThatStickFromDougal;
	public AudioClip DougalWasGoodAtFetchingThings;
	public AudioClip IWasntAboutToStartThrowingFood;
	public AudioClip ICouldntDoAnythingAboutTheSweater;
	public AudioClip Yoink;
	public AudioClip MyTrousersWereJustOutOfReach;
	public AudioClip LilyMadeAFishAndMarmalade;
	public AudioClip ThatWasFunAndAll;
	public AudioClip ICouldntFeedHimTheSandwich;
	public AudioClip IHadntReallyThoughtThisThrough;

	public AudioClip GoodThingDougalWasUsedToBeingRolled;
	public AudioClip UghYourBreatheStinks;
	public AudioClip AnyMoreRollingAndIdBeSureToSee;
	public AudioClip IWonderedIfICouldSwapTheSweater;
	public AudioClip HeWasGoingToHaveToEarnTheOtherHalfOfThis;
	public AudioClip IHadToWaitUntilHisMouthWasOpen;
	public AudioClip IdHaveToGetLilyToMoveWithout;
	public AudioClip IWasTryingToGatherAllMyClothes;
	public AudioClip WakeHerUpAndShowHer;
	public AudioClip IHadFreedMySweaterFromLily;
	public AudioClip IShouldBeAbleToGetTheTrajectory;
	public AudioClip DougalWasHappilyGrazingOnMySweater;
	public AudioClip INeededToBringDougalCloserBeforeTakingTheSweater;
	public AudioClip HeWasntGoingToFallForTheSameTrickTwice;
	public AudioClip HeWasntGoingToJustLetMeTakeIt;
	public AudioClip ThatWasMyCueToSneakOutOfThere;

	/// <summary>
	/// Every line plays through this one source, so all lines share its volume, position and output
	/// settings.
	/// </summary>
	public AudioSource talk;

	/// <summary>
	/// The clip need not be one of the fields above. PlayOneShot starts it without stopping a line
	/// already playing, so calls close together overlap, and it leaves the source's assigned clip
	/// unchanged.
	/// </summary>
	public void PlayFile (AudioClip clip) {
		talk.PlayOneShot(clip);
	}
}
