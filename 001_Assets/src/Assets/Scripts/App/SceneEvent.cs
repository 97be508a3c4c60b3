/*
 * Forwards scene callbacks to the WindowLedgeSceneManager on the assigned object. The component is
 * looked up on every call, so a missing component throws at call time.
 */
using UnityEngine;

public class SceneEvent : MonoBehaviour
{
    public GameObject sceneManager;

    public void TellManagerClickedExit()
    {
        var clickedExit = sceneManager.GetComponent<WindowLedgeSceneManager>();
        clickedExit.ClickedExitLedge();
    }
    
    public void PickedUpFeather()
    {
        var endingMonologue = sceneManager.GetComponent<WindowLedgeSceneManager>();
        endingMonologue.GrabFeather();
    }
    
    public void UsedFeatherOnCat()
    {
        var windowLedge = sceneManager.GetComponent<WindowLedgeSceneManager>();
        windowLedge.UseFeatherOnCat();
    }
}
