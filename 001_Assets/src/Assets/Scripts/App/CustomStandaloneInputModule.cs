using UnityEngine.EventSystems;

// The input module that PauseMenuOpener and ModalDialogue add to the EventSystems they create.
public class CustomStandaloneInputModule : StandaloneInputModule
{
}
