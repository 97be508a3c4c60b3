/*
 * Draws a hot-spot marker that grows more opaque as the pointer comes near, with rings expanding
 * around it. Each frame Update measures the squared distance on the x-z plane between the marker
 * and either the gamepad cursor or the mouse's world point, and turns it into alpha. AnimateRings
 * reads that alpha to fade the rings with the marker. Marker and rings stay hidden while frozen is
 * set or while the CursorManager hides the cursor or is disabled, and HideSelf and ShowSelf switch
 * frozen.
 */
using Assets.Scripts.App;
using Assets.Scripts.Utils;
using System.Collections;
using UnityEngine;
using Zenject;

public class HoverHotSpot : MonoBehaviour
{
    private RaycastHit hit;

    public float max;

    public float min;

    /// <summary>
    /// Radius in world units at which the marker's alpha falls to 0.
    /// </summary>
    public float distance;

    public GameObject rings;

    private CursorManager cursor;

    public int SlowDistance;

    public bool slowed;

    public bool frozen;

    private GameObject gameData;

    /// <summary>
    /// Latest alpha from Update, shared with AnimateRings.
    /// </summary>
    private float _distanceBasedAlpha;

    [Inject]
    private InputMethodSwitcher _inputMethodSwitcher;
    [Inject]
    private InputWrapper _inputWrapper;

    /// <summary>
    /// Shows marker and rings only when no controller is in use, and disables any child Animator.
    /// </summary>
    private void Start()
    {
        cursor = Camera.main.GetComponent<CursorManager>();
        if (!cursor.FindIfControllerIsBeingUsed())
        {
            enabled = true;
            GetComponent<SpriteRenderer>().enabled = true;
            rings.GetComponent<SpriteRenderer>().enabled = true;
        }
        else
        {
            GetComponent<SpriteRenderer>().enabled = false;
            rings.GetComponent<SpriteRenderer>().enabled = false;
        }
        if (!gameData)
        {
            gameData = GameObject.FindGameObjectWithTag("GameData");
        }
        cursor = Camera.main.GetComponent<CursorManager>();
        Animator componentInChildren = gameObject.GetComponentInChildren<Animator>();
        if (componentInChildren != null)
        {
            componentInChildren.enabled = false;
        }
    }

    /// <summary>
    /// Runs on every enable and starts a ring coroutine whenever both the marker and the rings are
    /// active.
    /// </summary>
    private void OnEnable()
    {
        cursor = Camera.main.GetComponent<CursorManager>();
        enabled = true;
        GetComponent<SpriteRenderer>().enabled = true;
        rings.GetComponent<SpriteRenderer>().enabled = true;
        if (gameObject.activeSelf && rings.gameObject.activeSelf)
        {
            StartCoroutine(AnimateRings());
        }
    }

    private void Update()
    {
        // Checked before any drawing, so any hiding condition wins; the renderer test avoids
        // rewriting state every frame.
        if (frozen || cursor.HideCursor || !cursor.enabled)
        {
            if (GetComponent<SpriteRenderer>().enabled)
            {
                GetComponent<SpriteRenderer>().enabled = false;
                rings.GetComponent<SpriteRenderer>().enabled = false;
            }
            return;
        }
        GetComponent<SpriteRenderer>().enabled = true;
        rings.GetComponent<SpriteRenderer>().enabled = true;

        var mpos = _inputWrapper.GetMousePosition();
        var mscreenPos = new Vector3(mpos.x, mpos.y, transform.position.z);
        var mworldPos = Camera.main.ScreenToWorldPoint(mscreenPos);
        var currentPos = (_inputMethodSwitcher.CurrentInputMethod == InputMethod.Gamepad)
            ? new Vector2(cursor.joystickInput.position.x, cursor.joystickInput.position.z)
            : new Vector2(mworldPos.x, mworldPos.z);
        var position2d = new Vector2(transform.position.x, transform.position.z);

        // Example: with distance 10 and the pointer 5 units away, distSqr is 25, 25/100 is 0.25
        // and the factor is 0.75. At 10 units or more it clamps to 0.
        var distSqr = (position2d - currentPos).sqrMagnitude;
        var relativeDistanceFactor = 1 - Mathf.Clamp((distSqr / (distance * distance)), 0, 1);

        _distanceBasedAlpha = Mathf.Lerp(0, 1, relativeDistanceFactor);
        // Rounds to two decimals, so 0.754 becomes 0.75.
        var roundedAlpha = Mathf.Round(_distanceBasedAlpha * 100) / 100;
        GetComponent<SpriteRenderer>().color = new Color(28f, 220f, 255f, roundedAlpha);
    }

    /// <summary>
    /// Setting frozen makes Update keep both sprites hidden until ShowSelf clears it.
    /// </summary>
    public void HideSelf()
    {
        transform.GetComponent<SpriteRenderer>().color = new Color(28f, 220f, 255f, 255f);
        transform.GetComponent<SpriteRenderer>().enabled = false;
        rings.GetComponent<SpriteRenderer>().enabled = false;
        slowed = false;
        frozen = true;
    }

    public void ShowSelf()
    {
        enabled = true;
        frozen = false;
        if (gameObject.activeSelf && rings.gameObject.activeSelf)
        {
        }
    }

    /// <summary>
    /// Each cycle of about 1 s grows the rings from scale 1.5 to 4 while their alpha falls from the
    /// marker's alpha toward 0. For example, at t = 0.5 the scale is 2.75 and the alpha is half the
    /// marker's. elapsedTime then resets.
    /// </summary>
    private IEnumerator AnimateRings()
    {
        var elapsedTime = 0f;
        var duration = 1;

        while (true)
        {
            elapsedTime += Time.deltaTime;
            var t = elapsedTime/duration;
            var scale = Mathf.Lerp(1.5f, 4f, t);

            rings.transform.localScale = new Vector3(scale, scale, 1f);
            rings.GetComponent<SpriteRenderer>().color = new Color(28f, 220f, 255f,
                (1 - t)*_distanceBasedAlpha);

            if (elapsedTime > 1)
            {
                elapsedTime = 0;
            }

            yield return null;
        }
    }
}
