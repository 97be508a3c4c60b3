/*
 * Waits myTimer seconds after Start, then shows the renderer and plays the animator's default
 * clip. When hideAnimationOnEnd is set, the completion callback hides the renderer again.
 */
using UnityEngine;
using System.Collections;

public class DelayAnimationOnActivation : MonoBehaviour
{

    public float myTimer;
    public bool hideAnimationOnEnd;
	// Use this for initialization
	void Start ()
    {
        StartCoroutine(DelayAnimation(myTimer));
	}

    IEnumerator DelayAnimation(float timer)
    {

        yield return new WaitForSeconds(timer);
        GetComponent<Renderer>().enabled = true;

        tk2dSpriteAnimator anim = GetComponent<tk2dSpriteAnimator>();
        anim.Play();
        // Plain assignment replaces any completion handler already set on this animator.
        anim.AnimationCompleted = HitCompleteDelegate;

    }



    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
       
        if (hideAnimationOnEnd)
        {
            GetComponent<Renderer>().enabled = false;
        }
    }
}
