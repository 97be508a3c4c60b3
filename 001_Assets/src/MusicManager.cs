/*
 * The single persistent owner of the music tracks. On Start and after each scene load, it flags
 * every track in allTracksExceptBasic to exit. It then flags the tracks listed by the main
 * camera's SceneMusicInfo to enter. The flags are set on each track's TrackTimer. It subscribes to
 * music-volume messages on the Hub message bus and unsubscribes when destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using Pewter.Core;
using Pewter.Core.Messaging;
using Assets.Scripts.App;
using Zenject;

public class MusicManager : MonoBehaviour, IMessageSubscriber
{
    static MusicManager instance = null;
    public static MusicManager Instance
    {
        get { return instance; }
    }

    public GameObject[] allTracks;
    List<int> tracksWanted;

    [Inject]
    public GameSettings Settings { get; set; }

    void Start ()
    {
        // DontDestroyOnLoad runs before the duplicate check, so a duplicate is marked persistent
        // and then destroyed in the same Start.
        DontDestroyOnLoad(gameObject);

        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }

        SetUpMusic();
        Hub.MessageBus.Subscribe((int)MessageTypes.MusicVolumeChanged, this);
    }

    public void OnDestroy()
    {
        Hub.MessageBus.Unsubscribe((int)MessageTypes.MusicVolumeChanged, this);
    }

    void OnLevelWasLoaded()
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
        SetUpMusic();
    }

    void SetUpMusic()
    {
        TakeOutAllTracksExceptBasic();
        // When the main camera has no SceneMusicInfo, non-basic tracks still exit and no track is
        // entered.
        SceneMusicInfo sceneMusciInfo = Camera.main.GetComponent<SceneMusicInfo>();

        if (sceneMusciInfo == null)
        {
            return;
        }

        tracksWanted = new List<int>();
        tracksWanted.Clear();
        foreach (int tracks in sceneMusciInfo.tracksWanted)
        {
            tracksWanted.Add(tracks);
        }

        foreach(int wantedTracks in tracksWanted)
        {
            // The entries are indexes into allTracks; for example, {0, 2} enters the first and
            // third tracks.
            var curTrackTimer = allTracks[wantedTracks].GetComponent<TrackTimer>();

            // A wanted track that is also in allTracksExceptBasic has exitTrack cleared again
            // here, so the exit loop must run first.
            curTrackTimer.exitTrack = false;
            curTrackTimer.enterTrack = true;
        }

    }

    public GameObject[] allTracksExceptBasic;

    void TakeOutAllTracksExceptBasic ()
    {
        foreach(GameObject track in allTracksExceptBasic)
        {
            var curTrackTimer = track.GetComponent<TrackTimer>();
            curTrackTimer.exitTrack = true;
        }
    }

    public void HandleMessage<T>(int messageType, T data) where T : struct
    {
        if (messageType == (int)MessageTypes.MusicVolumeChanged)
        {

        }
    }
}
