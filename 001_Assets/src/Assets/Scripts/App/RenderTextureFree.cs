using UnityEngine;

public class RenderTextureFree : MonoBehaviour 
{
    static Texture2D tex2D;
    static Texture tex;
    
    //Capture screen or part of the screen to a Texture
    public static Texture Capture()
    {
        // Captures the whole screen, written at the texture's origin.
        return Capture(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
    }

    //Capture screen or part of the screen to a Texture
    public static Texture Capture(Rect captureZone, int destX, int destY)
    {
        //Init the Texture2D to capture the pixels with the dimensions of the capture zone
        Texture2D snap = new Texture2D(Mathf.RoundToInt(captureZone.width) + destX, Mathf.RoundToInt(captureZone.height) + destY, TextureFormat.RGB24, false);
        //Read Screen contents into the texture
        snap.ReadPixels(captureZone, destX, destY, false);
        //Apply the texture
        snap.Apply();
       
        // Every call allocates a new texture, which the caller then holds.
        return snap;
    }
}
