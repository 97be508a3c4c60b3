/*
 * Plays a fixed, timed opening scene. A coroutine plays dialogue clips and a sound, shakes the
 * camera, turns on the machine effects and stops the music. It then fades out and loads the
 * "LabPaxDemo" level.
 */
using System.Collections;
using UnityEngine;

public class ShedDemoManager : MonoBehaviour 
{
    public GameObject cameraShaker;
    private AudioSource audioSource;
    public AudioSource backgroundMusic;
    private DialogueAudio dialogue;
    public GameObject FadeOut;
    public GameObject machineEffects;

    void Start()
    {
        Cursor.visible = false;
        dialogue = GetComponent<DialogueAudio>();
        audioSource = GetComponent<AudioSource>();
        StartCoroutine(ShedScene());
    }

    /// <summary>
    /// The waits add up to 2 + 3.5 + 0.5 + 1.5 + 3 = 10.5 seconds from Start until the fade begins.
    /// </summary>
    IEnumerator ShedScene()
    {
        yield return new WaitForSeconds(2f);
        dialogue.FindAndPlay(0);
        yield return new WaitForSeconds(3.5f);
        dialogue.FindAndPlay(1);
        audioSource.Play();
        yield return new WaitForSeconds(0.5f);
        var cam = cameraShaker.GetComponent<CustomCameraShake>();
        cam.ShakeSetUp(4.2f, .8f, 3.0f);
        yield return new WaitForSeconds(1.5f);
        machineEffects.SetActive(true);
        dialogue.FindAndPlay(2);
        backgroundMusic.Stop();
        yield return new WaitForSeconds(3f);
        var tell = FadeOut.GetComponent<BlacknessFade>();
        tell.FadeOutAndLoadLevel("LabPaxDemo");
    }
}
