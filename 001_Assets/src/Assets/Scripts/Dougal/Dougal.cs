using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the gas-mask sequence. After ClickedOnWithMask, Update walks the player to
/// desiredPlayerLocation, and on arrival UseMask starts the mask, bark and zipline chain.
/// </summary>
public class Dougal : MonoBehaviour
{
	[Zenject.Inject]
	private Assets.Scripts.Utils.InputWrapper _inputWrapper;

    public GameObject myAnimation;                      //We assign our dougal object to this
    private tk2dSpriteAnimator anim;                    //A modifiable animator object so I can animate dougal easily in unity by changing frames
    public GameObject puzzleBoxScene;                   //WE assign the scene for when lil wakes up 
    public bool sleeping;                               //Is dougal sleeping? Easy to tell
    public bool clickedOn;
    public bool tooLateToCancel;
    public GameObject myPlayer;                         //The player to Hog Tie
    public Vector3 desiredPlayerLocation;               //The location to move the player to, decided in the inspector
    private RaycastHit hit;
    public bool withMask;                               //Is the player using the scuba gear on dougal
    public GameObject LilyWakingUp;


    private CursorManager cursor;                        //Cursor Script
    private bool interactedWith;                         //Did the player interact with dougal with the goggle
    private bool usedMaskAlready;                        //This is set when we dougal is swinging, the first time the player is in that animation any mask clicks are redirected down the line.
    public GameObject ziplineAnimation;                 //A GameObject we put the zipline animation in that cannot be repeated for later

    public GameObject washingLine;

    public Sprite washingLineNoDress;
    public GameObject washingLineDescriber;

    public GameObject sfxManager;                    //Play sound effects, we have babies and dogs in this game, sfx are serious
    private SFXManager sfx;

    public GameObject lilySleepingLoop;              //Turn off the lil sleeping loop on top of the bunk bed
    public GameObject ladder;                        //You can hide dougal so you can click on the bunk bed ladder
    public GameObject ladderAfterLilyWake;
    public GameObject ladderWithBoxBeforeLilyWake;   //Puzzle box is on the ground, in the way


    public GameObject barkingDougal;                 //The dougal model that barks, change before the game so you can flip the sprite of the ground
    public GameObject dougalBarkStart;

   
    void Start()
    {
        sfx = sfxManager.GetComponent<SFXManager>();                           //Get the SFX object
        anim = myAnimation.GetComponent<tk2dSpriteAnimator>();                 //Get the animation on dougal
        cursor = Camera.main.GetComponent<CursorManager>();


        // These flags mean the mask sequence already happened. The one-shot guard and Dougal's
        // later line are restored instead of replaying it.
        if (GameProgress.current.LilyWaitingForPuzzle || GameProgress.current.hasValveKeyForMachine)
        {
            usedMaskAlready = true;
            Sentence dSentences = GetComponent<Sentence>();
            dSentences.englishLine1 = "Sorry you had to take the blame for that one Dougal.";
            dSentences.spanishLine1 = "Siento que hayas tenido que asumir la culpa por eso, Dougal.";
            dSentences.frenchLine1 = "Pardon de t'avoir tout mis sur le dos, Dougal.";
            dSentences.germanLine1 = "Entschuldige, dass ich dir das in die Schuhe geschoben hab, Dougal.";
            dSentences.russianLine1 = "Прости, что свалил вину на тебя, Дугал.";
            dSentences.portugueseLine1 = "Desculpe fazer você levar a culpa por isso, Dougal.";
            dSentences.normalLineNumber = 17;
            dSentences.line1Timer = 2.3f;
            dSentences.TranslateText();  
        }
    }


    void OnLevelWasLoaded()
    {
        anim = myAnimation.GetComponent<tk2dSpriteAnimator>();
    }



    //Start of the zipline & washingline : Lily catch scene
    //Clicked Check is the method run when the player has clicked the corresponding dougal to attempt
    //a retrieval of the gas mask. If the player is too close we disallow userclicks away from dougal and move the player to the desired location
    //CheckPlayerClicks checks if the player messes process with input/successfully moves away from dougal 
    void Update()
    {
        // Within 20 units, input is frozen and cancelling stops. Within 5 units, the player snaps
        // into place and the interaction starts. interactedWith stops a repeat until FreePlayer
        // clears it.
        if (clickedOn)
        {
            if (!tooLateToCancel)
            {
                if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 20)
                {
                    tooLateToCancel = true;
                    CameraInputChecker tempCamera = Camera.main.GetComponent<CameraInputChecker>();
                    tempCamera.FreezePlayerInput();
                    tempCamera.SetPlayerDestination(desiredPlayerLocation);
                }
            }
            CheckPlayerClicks();
            if (Vector3.Distance(myPlayer.transform.position, desiredPlayerLocation) <= 5 && !interactedWith)
            {
                myPlayer.transform.position = desiredPlayerLocation;
                if (withMask)
                {
                    UseMask();              //Start the use mask method
                }
                clickedOn = false;
                interactedWith = true;
            }
        }
    }

    //Checks the player if they try to cancel the interaction, reset the path of the player to end early. Meaning nothing innapropriate can occur

    void CheckPlayerClicks()
    {
        Ray ray = new Ray();
        Vector2 cursHit = new Vector2();
        if (cursor.FindIfControllerIsBeingUsed())
        {
            cursHit = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
            ray = Camera.main.ScreenPointToRay(cursHit);
        }
        else
        {
            ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
        }

        // A press on anything other than this object cancels the approach, but only before the
        // 20-unit lock.
        if (Physics.Raycast(ray, out hit, 1000))
        {
			if (_inputWrapper.GetKey(KeyCode.Joystick1Button0)||Input.GetButton("A") ) 
			{
                    if (hit.transform.gameObject != gameObject && tooLateToCancel==false)
                    {
                        clickedOn = false;
                        StartCoroutine(ResetPlayer());
                        // Cleared so that a later arrival does not start UseMask.
                        withMask = false;
                    }
            }
        }
    }

    IEnumerator ResetPlayer()
    {
        yield return new WaitForSeconds(0.1f);
        myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>().ResetPath();
    }


    //First part of use mask, stops player from moving, counts down animation and plays SFX linking to the completion of the anmiation

    void UseMask()
    {
        //If this is true we have already played all the masking content
        if (usedMaskAlready == false)
        { 
            sfx.PlayDesiredSound(12);                                                               //PLaying the bark animation early to line it with the swing
            CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();      //Getting CameracheckerScript 
            if (cursor.FindIfControllerIsBeingUsed())   
            {
                ControllerMovement movement = myPlayer.GetComponent<ControllerMovement>();        //Getting CharacterMovementScript 
                movement.inputFrozen = true;                                                      //Shut down the character movement script incase your using the controller
                movement.autoAnimate = false;                                                     //Stop it auto animating the player while the animatation plays
                movement.nav.enabled = false;                                                     //Stop the character walking towards the clicked object. Although we dont allow walking towards another clickable we do that incase the character needed to walk over you to reset their walking path
                myPlayer.GetComponent<SynovoBigWorldMovement>().enabled = false;                   //Partner to the character movement script, Shut both of them down
                movement.anim.Play("StartMask");                                                  //and play the animation
                // Points the player's animator at this handler, so "StartMask" moves on to
                // "UsingMask".
                movement.anim.AnimationCompleted = HitCompleteDelegate;
            }
            else 
            {
                cam.FreezePlayer();                                                        //Freeze the player incase we are using the mouse
                cam.AnimationOveride();                                                        //Stop the character walking towards the clicked object. Although we dont allow walking towards another clickable we do that incase the character needed to walk over you to reset their walking path
                cam.ForceAnimationOnPlayer("StartMask");                                       //and play the animation               
                SynovoBigWorldMovement movement = myPlayer.GetComponent<SynovoBigWorldMovement>();
                movement.anim.AnimationCompleted = HitCompleteDelegate;
            }
            cursor.HideCursor = true;                                                          //Hide the cursor to remove any mouse interactions 
            cursor.HideHotSpots();                                                             //Hide the cursor to remove any mouse interactions 
            cursor.HideInventoryY(true);
            StartCoroutine(DelayFree());                                                       //Start a Delay for unfreezing the player
            Sentence dSentences = GetComponent<Sentence>();                                    //Give dougal new sentences at the end of the animation attached about fixing the zipline
            dSentences.englishLine1 = "Sorry you had to take the blame for that one Dougal.";
            dSentences.spanishLine1 = "Siento que hayas tenido que asumir la culpa por eso, Dougal.";
            dSentences.frenchLine1 = "Pardon de t'avoir tout mis sur le dos, Dougal.";
            dSentences.germanLine1 = "Entschuldige, dass ich dir das in die Schuhe geschoben hab, Dougal.";
            dSentences.russianLine1 = "Прости, что свалил вину на тебя, Дугал.";
            dSentences.portugueseLine1 = "Desculpe fazer você levar a culpa por isso, Dougal.";
            dSentences.normalLineNumber = 17;
            dSentences.line1Timer = 2.3f;
            dSentences.TranslateText();                                                   //Translate dougal to every language, push them to sentences

            usedMaskAlready = true;                                                       //Dougal is done
            StartCoroutine(DelayZipline());                                               //The second part of masking @ Lily Wakeup. We need to delay it so he can future proof future anims on that gizmo
            
           
            myAnimation.SetActive(false);                                                 //Kill off sleeping dougal animation
            dougalBarkStart.SetActive(true);                                              //Make active the barking flip dougal
            dougalBarkStart.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = HitCompleteDelegate;  

           
        }
    }

    //This runs at the start of the end material. When pulling the trigger dougal goes off the bunks to hold up the profile. We call the zipline action at this point.
    //This is because we need to future proof this scene, cant end the level after we want it to stop the profile act.

    IEnumerator DelayZipline()
    {
        yield return new WaitForSeconds(4.5f);

        myAnimation.GetComponent<Renderer>().enabled = false;                    //Sleeping gas mask animation is disabled
        ziplineAnimation.SetActive(true);                                        //The zipline animation that pulls lil into the fixed washingline is made enabled
        tk2dSpriteAnimator animation = ziplineAnimation.GetComponent<tk2dSpriteAnimator>();   //Get the animator
        animation.AnimationCompleted = HitCompleteDelegate;   
        

        // Hidden while the zipline plays. The sprite swap two seconds later applies to the
        // inactive object, and the "Zipline" completion shows it again.
        washingLine.SetActive(false);                                            //Actives/Deactives to deal with frame timings external of the Dougal script
        yield return new WaitForSeconds(2);
        washingLineChange();
    }


    public void washingLineChange()
    {        
        SpriteRenderer cRenderer = washingLine.GetComponent<SpriteRenderer>();
        cRenderer.sprite = washingLineNoDress;                                   //Change to the Non Dress like sprite
        

        Sentence washingLineComments = washingLineDescriber.GetComponent<Sentence>();               //Change sentences to about the washing line
        washingLineComments.englishLine1 = "Like many things in this house, I knew the washing line would have to be Lily proof.";
        washingLineComments.spanishLine1 = "Como muchas cosas de la casa, sabía que el tendal tenía que ser a prueba de Lily.";
        washingLineComments.frenchLine1 = "Comme la plupart des choses dans cette maison, le fil à linge devait être capable de résister à Lily.";
        washingLineComments.germanLine1 = "Wie bei den meisten Dingen im Haus musste auch die Wäscheleine sicher vor Lily sein.";
        washingLineComments.russianLine1 = "Я знал, что бельевая веревка, как и многие предметы в этом доме, должна быть Лили-устойчивой.";
        washingLineComments.portugueseLine1 = "Assim como várias coisas dessa casa, eu sabia que o varal teria que ser 'à prova de Lily'.";
        washingLineComments.line1Timer = 4.2f;
        // Clears line2 and its timer so that only the new line1 is spoken.
        washingLineComments.line2 = "";
        washingLineComments.line2Timer = 0f;
        washingLineComments.normalLineNumber = 19;
        washingLineComments.TranslateText();
    }


    /// <summary>
    /// Sets LilyWaitingForPuzzle, which Start reads on reload. This only puts the mask away, and
    /// movement returns in FreePlayer on the "Zipline" completion.
    /// </summary>
    IEnumerator DelayFree()
    {
        yield return new WaitForSeconds(3);

        Sentence here = GetComponent<Sentence>();
        here.notAvailable = false;                                          //Dogals Do Not interact sentence is gone
        GameProgress.current.LilyWaitingForPuzzle = true;

        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();      //Basically ending the masking animation, returning player to Free User Movement

        if (cursor.FindIfControllerIsBeingUsed())
        {
            ControllerMovement movement = myPlayer.GetComponent<ControllerMovement>();
            movement.OverrRideAnimation("PutAwayMask");
            movement.anim.AnimationCompleted = HitCompleteDelegate;
        }
        else
        {
            cam.AnimationOveride();
            cam.ForceAnimationOnPlayer("PutAwayMask");
            SynovoBigWorldMovement movement = myPlayer.GetComponent<SynovoBigWorldMovement>();
            movement.anim.AnimationCompleted = HitCompleteDelegate;
        }
    }
    /// <summary>
    /// Undoes both the controller and mouse freezes from UseMask. Clearing interactedWith lets
    /// Dougal be approached again.
    /// </summary>
    void FreePlayer()
    { 
        Pewter.Core.Hub.Platform.UnlockAchievement(3);                                                //Give the silly mask achievement

        CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();                      //And swap back to normal movement, we turn it back on here, we needed the player to stop talking
        ControllerMovement movement = myPlayer.GetComponent<ControllerMovement>();

        movement.inputFrozen = false;
        // Fetches the agent again and re-enables it, because UseMask disabled it on the controller
        // path.
        movement.nav = myPlayer.GetComponent<UnityEngine.AI.NavMeshAgent>();
        movement.nav.enabled = true;

        if (cursor.FindIfControllerIsBeingUsed())
        {
            movement.enabled = true;
            
        }
        else
        {
            cam.enabled = true;
            cursor.ShowHotSpots();
            cursor.HideCursor = false;
        }
        cam.UnFreezePlayerInput();
        cam.UnFreezePlayer();
        cam.ReturnAnimationControl();
        interactedWith = false;

        cursor.SetXboxCursorToCentre();
        cursor.ShowInventoryY(true);
    }

    public void WakeUp()
    {
        sleeping = false;
    }

    public void DougalBlinking()
    {
        anim = myAnimation.GetComponent<tk2dSpriteAnimator>();
        anim.Play("BlinkingInBed");
    }


    /// <summary>
    /// Shared by the player, bark and zipline animators, and chooses by clip name.
    /// </summary>
    void HitCompleteDelegate(tk2dSpriteAnimator mySprite, tk2dSpriteAnimationClip clipId)
    {
        switch (clipId.name)
        {
            case "StartMask":
                CameraInputChecker cam = Camera.main.GetComponent<CameraInputChecker>();      //Basically ending the masking animation, returning player to Free User Movement 
                if (cursor.FindIfControllerIsBeingUsed())
                {
                    ControllerMovement movement = myPlayer.GetComponent<ControllerMovement>();
                    movement.OverrRideAnimation("UsingMask");
                }
                else
                {
                    cam.ForceAnimationOnPlayer("UsingMask");
                }
                break;

            case "PutAwayMask":
                break;

            case "BarkStart":
                break;

            case "Zipline":
                washingLine.SetActive(true);
                ziplineAnimation.SetActive(false);
                LilyWakingUp.SetActive(true);
                ladder.SetActive(false);
                ladderAfterLilyWake.SetActive(true);
                ladderWithBoxBeforeLilyWake.SetActive(false);
                FreePlayer();
                lilySleepingLoop.SetActive(false);          
                break;
            

        }
    }

    void Bark()
    {
        myAnimation.SetActive(false);
        dougalBarkStart.SetActive(false);
        barkingDougal.SetActive(true);
    }

    public void ClickedOnWithMask()
    {
        // Acts only while sleeping is false, which WakeUp sets.
        if (sleeping == false)                    //THis probably isn't needed its a hold over from when i was testing the Update Function toggling, but he is still sleeping so ye
        {
            withMask = true;
            clickedOn = true;
        }
    }

}
