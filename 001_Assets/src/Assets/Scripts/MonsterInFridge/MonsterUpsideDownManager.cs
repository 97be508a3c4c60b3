/*
 * Keeps one of three upside-down monster animations on screen and swaps to a randomly chosen one
 * each time the current clip ends. SelectRandomMonster hides all three objects, shows one and
 * starts its animator. It also sets that animator's completion callback to HitCompleteDelegate.
 * That callback checks the finished clip's name and calls SelectRandomMonster again, so the cycle
 * keeps going. The same pose can be drawn twice in a row.
 */
using UnityEngine;

public class MonsterUpsideDownManager : MonoBehaviour {
    public GameObject idleBreathing;
    public GameObject struggle;
    public GameObject idle;

    // Use this for initialization
    void Start () {
        SelectRandomMonster();
    }

    // Update is called once per frame
    void Update () {

    }

    void HideAll()
    {
        idleBreathing.SetActive(false);
        struggle.SetActive(false);
        idle.SetActive(false);
    }

    void SelectRandomMonster()
    {
        HideAll();
        // Random.Range with int arguments excludes the upper bound, so 3 gives 0, 1 or 2, one
        // value per case below.
        switch (Random.Range(0, 3))
        {
            case 0:
                idleBreathing.SetActive(true);
                idleBreathing.GetComponent<tk2dSpriteAnimator>().Play();
                // Assigning with = replaces any earlier handler rather than adding one, so
                // repeated selections never stack callbacks on the same animator.
                idleBreathing.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = HitCompleteDelegate;
                break;
            case 1:
                struggle.SetActive(true);
                struggle.GetComponent<tk2dSpriteAnimator>().Play();
                struggle.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = HitCompleteDelegate;
                break;
            case 2:
                idle.SetActive(true);
                idle.GetComponent<tk2dSpriteAnimator>().Play();
                idle.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = HitCompleteDelegate;
                break;

        }
    }
    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        // Only these three clip names restart the cycle; any other finished clip leaves the
        // current monster as it is.
        switch (clipId.name)
        {
            case ("UpsideDownBreathing"):
                SelectRandomMonster();
                break;

            case ("UpsideDownIdle"):
                SelectRandomMonster();
                break;

            case ("UpsideDownStruggle"):
                SelectRandomMonster();
                break;
        }
    }
}
