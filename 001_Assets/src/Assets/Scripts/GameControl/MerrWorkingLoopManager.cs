/*
 * Keeps a character cycling through sprite animations in a shrine scene: working, picking up a
 * tool, or dropping it. Start and OnEnable show the working sprite, play it and hook
 * HitCompleteDelegate as its completion callback. Each finished clip calls ChooseRandomLoop, which
 * hides every sprite and starts the next one. The floor tool's active state is the shared flag
 * that decides between picking up and dropping.
 */
using UnityEngine;

public class MerrWorkingLoopManager : MonoBehaviour {
    public GameObject toolOnFloor;
    public GameObject merrPickUpTool;
    public GameObject merrDroppingTool;
    public GameObject merrWorking;
    public GameObject sfxHolder;
    SFXManager sfx;

    /// <summary>
    /// Holds the animator of whichever sprite is playing now; every branch reassigns it and rehooks
    /// the completion callback so the chain of clips continues.
    /// </summary>
    tk2dSpriteAnimator anim;

    public GameObject sceneManager;

    void Start()
    {
        sfx = sfxHolder.GetComponent<SFXManager>();
        toolOnFloor.SetActive(true);
        merrWorking.SetActive(true);
        anim = merrWorking.GetComponent<tk2dSpriteAnimator>();
        anim.Play();
        anim.AnimationCompleted = HitCompleteDelegate;
    }

    void OnEnable()
    {
        // Every entry in the scene manager's allMerrs list is hidden first, so only the working
        // sprite is visible when the component is enabled again.
        foreach (GameObject merr in sceneManager.GetComponent<ShrineSceneManager>().allMerrs)
        {
            merr.SetActive(false);
        }
        merrWorking.SetActive(true);
        anim = merrWorking.GetComponent<tk2dSpriteAnimator>();
        anim.Play();
        anim.AnimationCompleted = HitCompleteDelegate;
    }
    void ChooseRandomLoop()
    {
        // The integer overload of Random.Range excludes the maximum, so randomNum is only 0 or 1,
        // giving even odds between working and a tool clip.
        int randomNum = Random.Range(0, 2);
        HideAllMerrs();
        switch(randomNum)
        {
            case 0:
            {
                merrWorking.SetActive(true);
                anim = merrWorking.GetComponent<tk2dSpriteAnimator>();
                anim.Play();
                anim.AnimationCompleted = HitCompleteDelegate;

                break;
            }
            case 1:
            {
                // A tool lying on the floor is picked up and the floor sprite hidden; otherwise
                // the drop clip plays, and the floor tool reappears only when that clip completes.
                if (toolOnFloor.activeSelf)
                {
                    merrPickUpTool.SetActive(true);
                    toolOnFloor.SetActive(false);
                    anim = merrPickUpTool.GetComponent<tk2dSpriteAnimator>();
                    anim.Play();
                    anim.AnimationCompleted = HitCompleteDelegate;
                }
                else
                {
                    merrDroppingTool.SetActive(true);
                    anim = merrDroppingTool.GetComponent<tk2dSpriteAnimator>();
                    anim.Play();
                    anim.AnimationCompleted = HitCompleteDelegate;
                }
                break;
            }
                

        }
    }
    void HideAllMerrs()
    {
        merrWorking.SetActive(false);
        merrPickUpTool.SetActive(false);
        merrDroppingTool.SetActive(false);
        sceneManager.GetComponent<ShrineSceneManager>().KillAllMerrs();
    }
    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        // A clip name not matched here starts no new clip, so the loop stops.
        switch (clipId.name) {
            case ("WorkingLoop"):
            {
                ChooseRandomLoop();
                break;
            }
            case ("MerrPickUpTool"):
            {
                ChooseRandomLoop();
                break;
            }
            case ("MerrDropTool"):
            {
                toolOnFloor.SetActive(true);
                ChooseRandomLoop();
                break;
            }

        }

    }
    
}
