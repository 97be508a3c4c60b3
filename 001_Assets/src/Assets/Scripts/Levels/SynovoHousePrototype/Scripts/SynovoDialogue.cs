/*
 * Writes a sentence into one of two text meshes. Dialogue text is repositioned after writing;
 * monologue text gets its background shown and widened to fit.
 */
using UnityEngine;

public class SynovoDialogue : MonoBehaviour
{
	public GameObject dialogue;
    public GameObject monologue;
	private tk2dTextMesh speak;
    private tk2dTextMesh speakMonologue;
	private TextPositioner textPos;
    public GameObject monologueBackground;

	private void Start()
	{
		speak = dialogue.GetComponent<tk2dTextMesh>();
		textPos = dialogue.GetComponent<TextPositioner>();
        speakMonologue = monologue.GetComponent<tk2dTextMesh>();
	}

//reset it on each scene
	private void OnLevelWasLoaded() 
	{
		speak = dialogue.GetComponent<tk2dTextMesh>();
		textPos = dialogue.GetComponent<TextPositioner>();
		speakMonologue = monologue.GetComponent<tk2dTextMesh>();
	}

	public void Speak(string sentence, bool mono)
	{
		if (!mono)
		{
			// The positioner is fetched on each call, and CheckPosition runs after Commit so that
			// it works on the committed text.
			textPos = dialogue.GetComponent<TextPositioner>();
			speak = dialogue.GetComponent<tk2dTextMesh>();
			speak.text = sentence;
			speak.Commit();
			textPos.CheckPosition();
		}
		else
		{
			monologueBackground.transform.GetComponent<Renderer>().enabled = true;
			// The shared speak field now points at the monologue mesh until the next non-mono call
			// fetches the dialogue mesh again.
			speak = monologue.GetComponent<tk2dTextMesh>();
			speak.text = sentence;
			speak.Commit();
            var howMany = sentence.Length;
            // The width depends only on character count: 50 characters gives 12, and 51 gives 21.
            if (howMany <= 50)
            {
                monologueBackground.transform.localScale = new Vector3(12f, monologueBackground.transform.localScale.y, monologueBackground.transform.localScale.z);

            }
            if (howMany > 50)
            {
                monologueBackground.transform.localScale = new Vector3(21f, monologueBackground.transform.localScale.y, monologueBackground.transform.localScale.z);
            }

		}
        
	}
}
