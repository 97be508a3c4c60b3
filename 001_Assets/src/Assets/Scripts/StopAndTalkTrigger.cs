/*
 * Stops the player on entering a trigger and shows up to four subtitle lines with optional voiced
 * dialogue. Afterwards it either hands control back, sends the player to a set point, or walks
 * them off while the level loader fades out. OnTriggerEnter freezes input and hides the UI,
 * optionally walking the player to a talk spot that Update watches. Speak then steps through the
 * lines and calls EmptyTextAndSendPlayerAway, whose choice sets flags that Update acts on. Nearly
 * every step branches on whether a controller is in use, driving ControllerMovement in one case
 * and CameraInputChecker in the other. Subtitles follow the language setting through a message-bus
 * subscription held from Start to OnDestroy.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Zenject;
using Pewter.Core.Messaging;
using Pewter.Core;
using Assets.Scripts.App;

public class StopAndTalkTrigger : MonoBehaviour, IMessageSubscriber
{
    public bool restoreAfter;
    public Vector3 sendPlayerHere;
    /// <summary>
    /// Set once the player has been sent to sendPlayerHere; Update then waits for arrival before
    /// restoring control.
    /// </summary>
    bool waitingForPlayerToLeave;
    /// <summary>
    /// Taken from the collider in OnTriggerEnter, and used by Update and FreePlayer, so those paths
    /// depend on the trigger having fired first.
    /// </summary>
    GameObject player;

    public GameObject subtitle;

    /// <summary>
    /// Filled by Zenject injection; TranslateText reads it from Start, so injection must happen
    /// before Start runs.
    /// </summary>
    [Inject] private GameSettings _settings = null;
    /// <summary>
    /// Line1 to Line4 hold the text actually shown, and TranslateText overwrites them with the
    /// current language's variants. Speak treats an empty Line2, Line3 or Line4 as the end of the
    /// sequence.
    /// </summary>
    public string Line1;
    public string englishLine1;
    public string spanishLine1;
    public string frenchLine1;
    public string germanLine1;
    public string russianLine1;
    public string portugueseLine1;
    /// <summary>
    /// Seconds that Line1 stays up before the next line; each LineNTimer works the same way.
    /// </summary>
    public float Line1Timer;

    public string Line2;
    public string englishLine2;
    public string spanishLine2;
    public string frenchLine2;
    public string germanLine2;
    public string russianLine2;
    public string portugueseLine2;
    public float Line2Timer;

    public string Line3;
    public string englishLine3;
    public string spanishLine3;
    public string frenchLine3;
    public string germanLine3;
    public string russianLine3;
    public string portugueseLine3;
    public float Line3Timer;

    public string Line4;
    public string englishLine4;
    public string spanishLine4;
    public string frenchLine4;
    public string germanLine4;
    public string russianLine4;
    public string portugueseLine4;
    public float Line4Timer;

    Text text;

    public bool movePlayer;
    public bool destroyAfter;

    public GameObject dialogeHolder;
    DialogueAudio dialogueAudio;
    /// <summary>
    /// Index handed to DialogueAudio.FindAndPlay when Speak starts.
    /// </summary>
    public int lineNumber;

    public bool walkOffAndExit;
    public float moveSpeed;
    public string walkOffAnimationToPlay;
    public Vector3 walkOffDestination;
    public GameObject LevelLoader;

    public Vector3 desiredPlayerStartPosition;
    public bool specificTalkSpot;
    /// <summary>
    /// Set on entry when specificTalkSpot is on; Update polls the distance and starts Speak on
    /// arrival.
    /// </summary>
    bool walkToTalkSpot;
    public string IdleAnimation;

    public GameObject barrierToDestroyBeforeExit;
    /// <summary>
    /// Keeps movePlayer set after the first walk-off frame, so Update re-issues the walk-off
    /// destination and animation every frame.
    /// </summary>
    public bool labException;
    public GameObject trackToUnMute;

    void Start()
    {
        Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
        // The subtitle must carry a Text component. dialogeHolder is optional; without it
        // dialogueAudio stays null, which Speak checks before playing audio.
        text = subtitle.GetComponent<Text>();
        if (dialogeHolder)
        {
            dialogueAudio = dialogeHolder.GetComponent<DialogueAudio>();
        }

        TranslateText();
    }

    /// <summary>
    /// Any other message type is ignored.
    /// </summary>
    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        if (messageType == (int)MessageTypes.LanguageChanged)
        {
            TranslateText();
        }
    }

    private void TranslateText()
    {
        // A language outside these six leaves Line1 to Line4 at their previous values.
        if (_settings.CurrentLanguage == Language.English)
        {
            Line1 = englishLine1;
            Line2 = englishLine2;
            Line3 = englishLine3;
            Line4 = englishLine4;
        }
        else if (_settings.CurrentLanguage == Language.Spanish)
        {
            Line1 = spanishLine1;
            Line2 = spanishLine2;
            Line3 = spanishLine3;
            Line4 = spanishLine4;
        }
        else if (_settings.CurrentLanguage == Language.French)
        {
            Line1 = frenchLine1;
            Line2 = frenchLine2;
            Line3 = frenchLine3;
            Line4 = frenchLine4;
        }
        else if (_settings.CurrentLanguage == Language.German)
        {
            Line1 = germanLine1;
            Line2 = germanLine2;
            Line3 = germanLine3;
            Line4 = germanLine4;
        }
        else if (_settings.CurrentLanguage == Language.Russian)
        {
            Line1 = russianLine1;
            Line2 = russianLine2;
            Line3 = russianLine3;
            Line4 = russianLine4;
        }
        else if (_settings.CurrentLanguage == Language.Portuguese)
        {
            Line1 = portugueseLine1;
            Line2 = portugueseLine2;
            Line3 = portugueseLine3;
            Line4 = portugueseLine4;
        }
    }

    void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
    }

    void Update()
    {
        if(walkToTalkSpot)
        {
            // Arrival means being within 5 world units; the player is then snapped exactly onto
            // the spot before being frozen.
            if (Vector3.Distance(player.transform.position, desiredPlayerStartPosition) <= 5)
            {
                player.transform.position = desiredPlayerStartPosition;
                CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
                SynovoBigWorldMovement movement = player.GetComponent<SynovoBigWorldMovement>();
                CursorManager manager = Camera.main.GetComponent<CursorManager>();
                // With a controller, only ControllerMovement is reset to idle. With mouse input,
                // movement and input are frozen and IdleAnimation is forced.
                if (manager.FindIfControllerIsBeingUsed())
                {
                    ControllerMovement controlMove = player.GetComponent<ControllerMovement>();
                    controlMove.autoAnimate = false;
                    controlMove.ResetToIdle(walkOffAnimationToPlay);
                }
                else
                {
                    movement.frozen = true;
                    checker.FreezePlayer();
                    checker.FreezePlayerInput();
                    checker.AnimationOveride();
                    checker.ForceAnimationOnPlayer(IdleAnimation);
                    movement.anim.Play(IdleAnimation);
                }
                if(movement.myShadowAnimation != null)
                {
                    movement.myShadowAnimation.SetActive(false);
                }
                // walkToTalkSpot is cleared in the same frame, so Speak starts only once.
                StartCoroutine(Speak());
                walkToTalkSpot = false;
            }
        }

        // Becomes active after EmptyTextAndSendPlayerAway sets movePlayer on the walk-off exit,
        // sending the player toward walkOffDestination playing walkOffAnimationToPlay.
        if(movePlayer)
        {
            CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
            CursorManager manager = Camera.main.GetComponent<CursorManager>();
            if (manager.FindIfControllerIsBeingUsed())
            {
                ControllerMovement movement2 = checker.Synovo.GetComponent<ControllerMovement>();
                movement2.autoAnimate = true;
                checker.Synovo.GetComponent<UnityEngine.AI.NavMeshAgent>().SetDestination(walkOffDestination);
            }
            else
            {
                checker.ForceAnimationOnPlayer(walkOffAnimationToPlay);
                checker.UnFreezePlayer();
                checker.SetPlayerDestination(walkOffDestination);
            }
            checker.Synovo.GetComponent<SynovoBigWorldMovement>().myAnimationObject.GetComponent<tk2dSpriteAnimator>().Play(walkOffAnimationToPlay);
            if(!labException)
            {
                movePlayer = false;
            }
        }

        if(waitingForPlayerToLeave)
        {
            // Uses the same 5-unit arrival rule as the talk spot. Once the point is reached, input
            // is restored and the inventory is shown again; on the mouse path the cursor and hot
            // spots also return.
            if(Vector3.Distance(player.transform.position, sendPlayerHere) <= 5)
            {
                CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
                CursorManager manager = Camera.main.GetComponent<CursorManager>();
                if (manager.FindIfControllerIsBeingUsed())
                {
                    ControllerMovement movement2 = checker.Synovo.GetComponent<ControllerMovement>();
                    movement2.inputFrozen = false;
                    movement2.autoAnimate = false;
                    movement2.nav.ResetPath();
                    SynovoBigWorldMovement move = player.GetComponent<SynovoBigWorldMovement>();
                    move.enabled = false;
                }
                else
                {
                    checker.UnFreezePlayerInput();
                    checker.UnFreezePlayer();
                    checker.enabled = true;
                    manager.HideCursor = false;
                    manager.enabled = true;
                    manager.ShowHotSpots();
                }
               
                waitingForPlayerToLeave = false;
                manager.ShowInventoryY(true);
            }
        }
    }



    /// <summary>
    /// Only objects tagged Player start the conversation.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            player = other.gameObject;
            CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
            CursorManager manager = Camera.main.GetComponent<CursorManager>();
            if (manager.FindIfControllerIsBeingUsed())
            {
                ControllerMovement movement2 = checker.Synovo.GetComponent<ControllerMovement>();
                movement2.inputFrozen = true;
                movement2.autoAnimate = false;
                // Restarting the current clip as idle and clearing the NavMesh path stops the
                // player where they stand.
                movement2.ResetToIdle(movement2.anim.CurrentClip.name);
                movement2.nav.ResetPath();
            }
            else
            {
                checker.FreezePlayerInput();
                checker.enabled = false;
            }
            if (trackToUnMute)
            {
                trackToUnMute.GetComponent<AudioSource>().mute = false;
            }
            // Hot spots, cursor and inventory stay hidden and the CursorManager stays disabled
            // until FreePlayer or the Update arrival branch turns them back on.
            manager.HideHotSpots();
            manager.HideCursor = true;
            manager.HideInventoryY(true);
            manager.enabled = false;
            if(specificTalkSpot)
            {
                walkToTalkSpot = true;
                if (manager.FindIfControllerIsBeingUsed())
                {
                    ControllerMovement movement2 = checker.Synovo.GetComponent<ControllerMovement>();
                    movement2.autoAnimate = true;
                    movement2.SetCustomDestination(desiredPlayerStartPosition);
                }
                else
                {
                    checker.SetPlayerDestination(desiredPlayerStartPosition);
                }
            }
            else
            {
                // Without a talk spot, the player's destination becomes their current position and
                // the lines start at once.
                checker.SetPlayerDestinationToCurrentPosition();
                StartCoroutine(Speak());
            }
        }
    }

    IEnumerator Speak()
    {
        // A 0.2 second delay comes before the first line and its audio.
        yield return new WaitForSeconds(0.2f);
        if (dialogeHolder)
        {
            dialogueAudio.FindAndPlay(lineNumber);
        }
        text.text = Line1;
        yield return new WaitForSeconds(Line1Timer);
        // Each later line shows only if it is not empty and every earlier line was shown. The last
        // shown line's timer is passed on and waited again, so that line stays up for twice its
        // timer; for example, Line1Timer 3 with Line2 empty keeps Line1 up for about 6 seconds.
        if (Line2 != string.Empty)
        {
            text.text = Line2;
            yield return new WaitForSeconds(Line2Timer);
            if (Line3 != string.Empty)
            {
                text.text = Line3;
                yield return new WaitForSeconds(Line3Timer);
                if (Line4 != string.Empty)
                {
                    text.text = Line4;
                    yield return new WaitForSeconds(Line4Timer);
                    StartCoroutine(EmptyTextAndSendPlayerAway(Line4Timer));
                }
                else
                {
                    StartCoroutine(EmptyTextAndSendPlayerAway(Line3Timer));
                }
            }
            else
            {
                StartCoroutine(EmptyTextAndSendPlayerAway(Line2Timer));
            }
        }
        else
        {
            StartCoroutine(EmptyTextAndSendPlayerAway(Line1Timer));
        }
    }

    void FreePlayer()
    {
        CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
        CursorManager manager = Camera.main.GetComponent<CursorManager>();
        if (manager.FindIfControllerIsBeingUsed())
        {
            // Turning the NavMeshAgent off and on again resets the agent before ControllerMovement
            // gets control back.
            player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
            ControllerMovement movement2 = player.GetComponent<ControllerMovement>();
            movement2.inputFrozen = false;
            movement2.autoAnimate = false;
            movement2.enabled = true;
            SynovoBigWorldMovement move = player.GetComponent<SynovoBigWorldMovement>();
            // With a controller, SynovoBigWorldMovement stays disabled and ControllerMovement
            // drives the player.
            move.enabled = false;
        }
        else
        {
            SynovoBigWorldMovement move = player.GetComponent<SynovoBigWorldMovement>();
            move.enabled = true;
            checker.UnFreezePlayerInput();
            checker.enabled = true;
            manager.enabled = true;
            manager.HideCursor = false;
            manager.ShowHotSpots();
        }
        
        manager.ShowInventoryY(true);
    }

    IEnumerator EmptyTextAndSendPlayerAway(float timer)
    {
        yield return new WaitForSeconds(timer);
        text.text = string.Empty;

        // There are three endings. destroyAfter frees the player and deactivates this trigger.
        // Otherwise the player is sent to sendPlayerHere and Update restores control on arrival.
        // walkOffAndExit removes the barrier, starts the walk-off through movePlayer and fades
        // into the next level.
        if(!walkOffAndExit)
        {
            if (destroyAfter)
            {
                FreePlayer();
                gameObject.SetActive(false);
            }
            else
            {
                CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
                CursorManager manager = Camera.main.GetComponent<CursorManager>();
                if(manager.FindIfControllerIsBeingUsed())
                {
                    ControllerMovement movement2 = checker.Synovo.GetComponent<ControllerMovement>();
                    movement2.SetCustomDestination(sendPlayerHere);
                    movement2.autoAnimate = true;
                }
                else
                {
                    checker.SetPlayerDestination(sendPlayerHere);
                }
                waitingForPlayerToLeave = true;
            }
        }
        else
        {
            if(barrierToDestroyBeforeExit)
            {
                barrierToDestroyBeforeExit.SetActive(false);
            }
            CursorManager manager = Camera.main.GetComponent<CursorManager>();
            if (manager.FindIfControllerIsBeingUsed())
            {
                ControllerMovement movement2 = player.GetComponent<ControllerMovement>();
                movement2.autoAnimate = true;
            }
            else
            {
                CameraInputChecker checker = Camera.main.GetComponent<CameraInputChecker>();
                checker.AnimationOveride();
                // The mouse path forces a fixed Walk_UpRight animation and disables
                // SynovoBigWorldMovement for the walk-off.
                checker.ForceAnimationOnPlayer("Walk_UpRight");
                SynovoBigWorldMovement move = player.GetComponent<SynovoBigWorldMovement>();
                move.enabled = false;
            }
            movePlayer = true;
            BigWorldLevelLoader levelLoader = LevelLoader.GetComponent<BigWorldLevelLoader>();
            // The fade and load start in the same step that sets movePlayer, so the walk-off plays
            // while the level loader fades.
            levelLoader.FadeOutAndLoadLevel();
        }
    }
}
