/*
 * When a collider tagged Player enters the trigger, this switches the listed objects on or off and
 * plays their tk2d animators. It can also play a sound after a delay. It then optionally
 * deactivates itself or just its collider, so it fires only once.
 */
using UnityEngine;
using System.Collections;

public class TriggerObjectStateChange : MonoBehaviour {
  public GameObject[] thingsToActivate;
  public GameObject[] thingsToDeActivate;
  public GameObject[] thingsToAnimate;
  public bool removeAfterTriggered;
  public bool removeColliderAfterTriggered;
  public GameObject SFX;
  public int noiseNumber;
  public float noiseTimer;

	void Start () {
	}

  void OnTriggerEnter( Collider other ) {
    if ( other.gameObject.tag == "Player" ) {
      if ( SFX ) {
        // The coroutine runs on the SFXManager, so deactivating this object below does not cancel
        // the pending sound.
        SFX.GetComponent<SFXManager>().StartCoroutine(PlayNoise());
      }
      foreach ( GameObject thingToBeTurnedOn in thingsToActivate ) {
        thingToBeTurnedOn.SetActive( true );
      }
      foreach ( GameObject thingToBeTurnedOff in thingsToDeActivate ) {
        thingToBeTurnedOff.SetActive( false );
      }
      foreach ( GameObject thingToAnimate in thingsToAnimate ) {
        // Each animated object must carry a tk2dSpriteAnimator.
        tk2dSpriteAnimator sprite = thingToAnimate.GetComponent<tk2dSpriteAnimator>();
        sprite.Play();
      }
      if ( removeAfterTriggered ) {
        gameObject.SetActive( false );
      }
      if ( removeColliderAfterTriggered ) {
        GetComponent<Collider>().enabled = false;
      }
    }

  }
  IEnumerator PlayNoise() {
    // After noiseTimer seconds, sound number noiseNumber plays.
    yield return new WaitForSeconds(noiseTimer);
    SFXManager play = SFX.GetComponent<SFXManager>();
    play.PlayDesiredSound( noiseNumber );
    
  }
}
