/*
 * Runs two scripted moments for the shed machine: the teddy-bear scene started by
 * PlayTeddyDoorAnimation and the readiness check in MakeReadyForLilyToGo. TeddyScene first updates
 * GameProgress and rebuilds the inventory. It then steps through the bear, its effects, the door
 * closing, a camera shake and the door opening on fixed delays, and finishes by loading the
 * leave-a-note prompt into machineUnTested's Sentence. MakeReadyForLilyToGo swaps machineUnTested
 * for MachineReady once usedNote is set; otherwise it installs the same prompt.
 */
using System.Collections;
using UnityEngine;

public class MachineDoor : MonoBehaviour {

    public GameObject MachineDoorAnimation;
    public GameObject teddyBear;
    public GameObject bearEffectsAnimation;
    public GameObject cameraShake;
    public GameObject machineUnTested;
    public GameObject MachineReady;
    public GameObject gameData;
    public Texture2D arrow;


    public void PlayTeddyDoorAnimation()
    {
        StartCoroutine(TeddyScene());
    }


    /// <summary>
    /// While usedNote is false, machineUnTested stays active and only its Sentence changes, so a
    /// later call after the note is used is what activates MachineReady.
    /// </summary>
    public void MakeReadyForLilyToGo()
    {
        if (GameProgress.current.usedNote)
        {
            machineUnTested.SetActive(false);
            MachineReady.SetActive(true);
        }
        else
        {

            // Lines are cleared first, then line1 and its six language variants are set with a 3.8
            // s timer; TranslateText runs last so it sees them.
            Sentence sentence = machineUnTested.GetComponent<Sentence>();
            sentence.ClearLines();
            sentence.line1 = "Before I go, I should leave a note somewhere so Dad knows where I went...";
            sentence.englishLine1 = "Before I go, I should leave a note somewhere so Dad knows where I went...";
            sentence.spanishLine1 =
                "Antes de irme, debería dejar una nota para que papá sepa adónde fui.";
            sentence.frenchLine1 =
                "Avant de partir, je devrais laisser un message pour que papa sache où je suis allée.";
            sentence.germanLine1 =
                "Bevor ich gehe, sollte ich eine Nachricht hinterlassen, damit Dad weiß, wo ich bin.";
            sentence.russianLine1 =
                "Прежде чем уехать, надо оставить папе записку, чтобы он знал, куда я пропала.";
            sentence.portugueseLine1 = "Antes de ir, é melhor deixar um aviso aqui, para o papai saber aonde eu fui.";
            sentence.line1Timer = 3.8f;
            sentence.normalLineNumber = 17;
            sentence.TranslateText();
        }
    }


    /// <summary>
    /// The delays add up to 3.5 + 1.0 + 1.5 + 2.0 + 3.0 = 11.0 s. The progress flags and the
    /// inventory rebuild happen before the first wait, so they already hold if the coroutine is
    /// stopped partway.
    /// </summary>
    IEnumerator TeddyScene()
    {
        GameProgress.current.gotTeddy = false;
        GameProgress.current.usedTeddy = true;

        // The "GameData" tag lookup runs only when the field was left unassigned.
        if (gameData == null)
        {
            gameData = GameObject.FindGameObjectWithTag("GameData");
        }

        GameData data = gameData.GetComponent<GameData>();
        data.SetUpInventory();

        yield return new WaitForSeconds(3.5f);

        teddyBear.SetActive(true);

        yield return  new WaitForSeconds(1.0f);

        bearEffectsAnimation.SetActive(true);
        tk2dSpriteAnimator effectsAnim = bearEffectsAnimation.GetComponent<tk2dSpriteAnimator>();
        effectsAnim.Play("Machine_BearFX");

        yield return new WaitForSeconds(1.5f);

        MachineDoorAnimation.GetComponent<MeshRenderer>().enabled = true;
        tk2dSpriteAnimator anim = MachineDoorAnimation.GetComponent<tk2dSpriteAnimator>();
        anim.Play("ShedMachineDoorClose");
        CustomCameraShake cam = cameraShake.GetComponent<CustomCameraShake>();

        yield return new WaitForSeconds(2.0f);
        
        // The shake starts 2 s after the close animation begins, and the door opens 3 s after
        // that.
        cam.ShakeSetUp(1.5f, 0.8f, 2.0f);

        yield return new WaitForSeconds(3.0f);

        bearEffectsAnimation.SetActive(false);
        teddyBear.SetActive(false);

        anim.Play("ShedMachineDoorOpen");
        Sentence sentence = machineUnTested.GetComponent<Sentence>();
        sentence.ClearLines();
        sentence.line1 = "Before I go, I should leave a note somewhere so Dad knows where I went...";
        sentence.englishLine1 = "Before I go, I should leave a note somewhere so Dad knows where I went...";
        sentence.spanishLine1 =
            "Antes de irme, debería dejar una nota para que papá sepa adónde fui.";
        sentence.frenchLine1 =
            "Avant de partir, je devrais laisser un message pour que papa sache où je suis allée.";
        sentence.germanLine1 =
            "Bevor ich gehe, sollte ich eine Nachricht hinterlassen, damit Dad weiß, wo ich bin.";
        sentence.russianLine1 =
            "Прежде чем уехать, надо оставить папе записку, чтобы он знал, куда я пропала.";
        sentence.portugueseLine1 = "Antes de ir, é melhor deixar um aviso aqui, para o papai saber aonde eu fui.";
        sentence.line1Timer = 3.8f;
        sentence.normalLineNumber = 17;
        sentence.TranslateText();


        sentence.normalLineNumber = 17;
    }
}
