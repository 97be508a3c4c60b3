/*
 * A music object that persists across scene loads only into LoadingScene or a scene listed in
 * allowedLevels, and is destroyed on any other load. Instance records the copy kept. On a load, a
 * copy other than the recorded instance destroys itself.
 */
using UnityEngine;

public class MusicHolder : MonoBehaviour {
    static MusicHolder instance = null;
    public static MusicHolder Instance
    {
        get { return instance; }
    }

    public string[] allowedLevels;

	// Use this for initialization
	void Start () {
        

        // Start sets instance without checking for an existing one; the duplicate check happens
        // only in OnLevelWasLoaded.
        instance = this;
        
        DontDestroyOnLoad(gameObject);

    }

    void OnLevelWasLoaded()
    {
        if (CheckIfThisShouldStayInScene() == true)
        {

            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            else
            {
                instance = this;
            }

            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    bool CheckIfThisShouldStayInScene()
    {

        if(Application.loadedLevelName == "LoadingScene")
        {
            return true;
        }
        bool amIOnLevel = false;
        // The loop keeps scanning after a match; one match is enough to keep the object.
        for(int i = 0; i < allowedLevels.Length; i ++)
        {
            if(Application.loadedLevelName == allowedLevels[i])
            {
                amIOnLevel = true;
            }
        }

        if (amIOnLevel)
            return true;

        return false;
    }
		
}
