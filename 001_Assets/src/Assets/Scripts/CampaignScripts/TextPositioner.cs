/*
 * Keeps a text box near the player and swings it sideways when the player nears the horizontal
 * limits. Unless miniWorld is set, each frame places this object at the player's local offset (0,
 * height, -20). When the resulting x is below furthestLeft or above furthestRight, CheckPosition
 * moves the box to local x 100 or -100. Otherwise the box returns to startPos, its local position
 * captured on Start or level load.
 */
using UnityEngine;

public class TextPositioner : MonoBehaviour {
  public float furthestLeft;
  public float furthestRight;
  bool attachedToPlayer;
  public GameObject player;
  Vector3 startPos;
  public float height;
  RaycastHit hit;
  Vector3 targetPos;
  public bool miniWorld;
  public GameObject offSet;
  RectTransform box;

  void Start() {
    if ( offSet ) {
      box = offSet.GetComponent<RectTransform>();
      startPos = box.transform.localPosition;
    }
  }
  void OnLevelWasLoaded() {
    if ( offSet ) {
      box = offSet.GetComponent<RectTransform>();
      startPos = box.transform.localPosition;
    }
  }
  void GetEstimatedMeshBoundsForString(string text) {
  }

  void Update() {
    if ( !miniWorld ) {
      // Needs player assigned whenever miniWorld is false.
      transform.position = player.transform.TransformPoint( new Vector3( 0, height, -20f ) );
    }
    if ( transform.position.x < furthestLeft ) {
      CheckPosition();
    } else if ( transform.position.x > furthestRight ) {
      CheckPosition();
    } else {
      // box stays null when offSet is unassigned, so every box step is skipped.
      if ( box && box.transform.localPosition != startPos ) {
        box.transform.localPosition = startPos;
      }
    }
  }
  public void CheckPosition() {
    if ( transform.position.x < furthestLeft ) {
      if ( box ) {
        // Past the left edge the box goes to local x 100, keeping its y and z.
        box.transform.localPosition = new Vector3( 100, box.transform.localPosition.y, box.transform.localPosition.z );
      }
    } else if ( transform.position.x > furthestRight ) {
      if ( box ) {
        box.transform.localPosition = new Vector3( -100, box.transform.localPosition.y, box.transform.localPosition.z );
      }
    } else {
      if ( box ) {
        box.transform.localPosition = startPos;
      }
    }
  }
}
