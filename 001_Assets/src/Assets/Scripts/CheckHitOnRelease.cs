using System.Collections;
using Assets.Scripts.App;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Pewter.Core.Messaging;
using Pewter.Core;
using Assets.Scripts.Utils;

public class CheckHitOnRelease : MonoBehaviour, IMessageSubscriber
{
  [Inject]
  private GameSettings _settings;

  [Inject]
  private InputWrapper _inputWrapper;

  public string line1;
  public string englishLine1;
  public string spanishLine1;
  public string germanLine1;
  public string frenchLine1;
  public string russianLine1;
  public string portugueseLine1;
  public string line2;
  public string englishLine2;
  public string spanishLine2;
  public string germanLine2;
  public string frenchLine2;
  public string russianLine2;
  public string portugueseLine2;
  RaycastHit hit;
  public bool UsingXboxController = false;
  CursorManager cursor;
  public GameObject textDisplayBox;
  Text text;
  bool used;
  public GameObject dialogueHolder;
  DialogueAudio dialogue;
  public GameObject sfxManager;
  SFXManager sfx;

  //connects the sound, dialogue, cursor and text box, and sets the lines for the current language
	void Start ()
  {
    // Subscribes before the first TranslateText call. OnDestroy removes the subscription so the
    // bus does not call a destroyed component.
    Hub.MessageBus.Subscribe((int)MessageTypes.LanguageChanged, this);
    
    sfx = sfxManager.GetComponent<SFXManager>();
    dialogue = dialogueHolder.GetComponent<DialogueAudio>();
    cursor = Camera.main.GetComponent<CursorManager>();
    // The controller flag is copied once at start, so a later change on the cursor does not affect
    // aiming here.
    if (cursor.UsingXboxController == true)
    {
      UsingXboxController = true;
    }
    text = textDisplayBox.GetComponent<Text>();
	  TranslateText();
  }
	

  /// <summary>
  /// MessageBus Event
  /// </summary>
  /// <param name="messageType"></param>
  /// <param name="data"></param>
  /// <typeparam name="T"></typeparam>
  public void HandleMessage<T>(int messageType, T data)
    where T : struct
  {
    if (messageType == (int)MessageTypes.LanguageChanged)
    {
      TranslateText();
    }
  }

  /// <summary>
  /// Translates text to display certain strings, depending on the language that's set.
  /// Called initially on start, and when a language changed event is activated.
  /// </summary>
  private void TranslateText()
  {
    // If no language matches, line1 and line2 keep their previous values.
    if (_settings.CurrentLanguage == Language.English)
    {
      line1 = englishLine1;
      line2 = englishLine2;
    }
    else if (_settings.CurrentLanguage == Language.Spanish)
    {
      line1 = spanishLine1;
      line2 = spanishLine2;
    }
    else if (_settings.CurrentLanguage == Language.French)
    {
      line1 = frenchLine1;
      line2 = frenchLine2;
    }
    else if (_settings.CurrentLanguage == Language.German)
    {
      line1 = germanLine1;
      line2 = germanLine2;
    }
    else if (_settings.CurrentLanguage == Language.Russian)
    {
      line1 = russianLine1;
      line2 = russianLine2;
    }
    else if (_settings.CurrentLanguage == Language.Portuguese)
    {
      line1 = portugueseLine1;
      line2 = portugueseLine2;
    }
  }

  void OnDestroy()
  {
    Hub.MessageBus.Unsubscribe((int)MessageTypes.LanguageChanged, this);
  }

  /// <summary>
  /// If hit, display text, otherwise, do nothing.
  /// </summary>
	void Update ()
  {
    // The orb talk starts only while no dialogue text is showing, the cursor accepts input, and no
    // inventory or held item is in play. Once used is set, this component never starts it again.
    if (used == false && text.text == string.Empty && cursor.InputBlocked == false && cursor.inventoryOnDisplay == false && cursor.holdingItem == false)
    {
      if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetButtonDown("A"))
      {
        Ray ray = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
        Ray ray2 = Camera.main.ScreenPointToRay(_inputWrapper.GetMousePosition());
        // With a controller, the ray is cast through the joystick hotspot's screen position
        // instead of the mouse.
        if (UsingXboxController == true)
        {
          Vector2 hotspotPos = Camera.main.WorldToScreenPoint(cursor.joystickInput.position);
          ray = Camera.main.ScreenPointToRay(hotspotPos);
          ray2 = Camera.main.ScreenPointToRay(hotspotPos);
        }
        // A miss within 2000 units does nothing.
        if (Physics.Raycast(ray, out hit, 2000))
        {
          CheckTag(hit.transform.gameObject, hit.transform.tag);
        }
      }
    }
  }

  /// <summary>
  /// Checks for what was clicked on. An orb starts its dialogue when no item is held,
  /// otherwise the held item is passed on to the sentence.
  /// </summary>
  /// <param name="hit"></param>
  /// <param name="tag"></param>
  void CheckTag (GameObject hit, string tag)
  {
    switch (tag)
    {
      case "Orb":
        if (cursor.holdingItem == false)
        {
          // Set before the coroutine starts, so further clicks cannot start a second talk.
          used = true;
          StartCoroutine(OrbTalk(hit));
        }
        else
        {
          GetComponent<Sentence>().ClickedOn();
        }
        break;
    }
  }

  /// <summary>
  /// Runs the coroutine associated for the generic orb object.
  /// </summary>
  /// <param name="hit"></param>
  /// <returns></returns>
  IEnumerator OrbTalk(GameObject hit)
  {
    CameraInputChecker tell = Camera.main.GetComponent<CameraInputChecker>();
    CursorManager cursor = Camera.main.GetComponent<CursorManager>();
    tell.enabled = false;
    cursor.HideCursor = true;
    cursor.HideInventoryY(true);
    cursor.HideHotSpots();    
    // The text box stays non-empty until it is cleared, which keeps Update from handling new
    // clicks.
    text.text = line1;
    dialogue.FindAndPlay(15);
    // line1 shows for 4.2 s and line2 for 3.2 s, about 7.4 s in total.
    yield return new WaitForSeconds(4.2f);
    text.text = line2;
    yield return new WaitForSeconds(3.2f);
    text.text = string.Empty;
    sfx.PlayDesiredSound(3);
    // The cursor stays hidden when a controller is used.
    if (cursor.UsingXboxController == false)
    {
      cursor.HideCursor = false;
    }
    cursor.ShowInventoryY(true);
    ControllerMovement move = tell.Synovo.GetComponent<ControllerMovement>();
    move.firstPersonMode = false;
    // The orb is handed on only after the cursor and inventory are restored.
    tell.HitOrb(hit);
  }
}
