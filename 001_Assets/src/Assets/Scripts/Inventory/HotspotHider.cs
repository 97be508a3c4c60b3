/*
 * Hides a set of hover hotspots and remembers which ones were active, so that showing them again
 * brings back only those.
 */
using UnityEngine;
using System.Collections.Generic;

public class HotspotHider : MonoBehaviour
{
    public GameObject[] hotspots;
    GameObject[] offHotSpots;
    List<GameObject> changedHotSpots;

    /// <summary>
    /// Calls the hotspots that are active to hide themselves.
    /// </summary>
    public void HideAllHotspots()
    {
        // Makes a new list on every call, so ShowAllHotspots restores only the hotspots that were
        // active at the most recent hide.
        changedHotSpots = new List<GameObject>();
        changedHotSpots.Clear();
        if (hotspots.Length > -1)
        {
            foreach (GameObject objects in hotspots)
            {
                if (objects.activeSelf)
                {
                    changedHotSpots.Add(objects);
                    HoverHotSpot hotspot = objects.GetComponent<HoverHotSpot>();
                    hotspot.HideSelf();
                }
            }
        }
    }

    /// <summary>
    /// Calls all hotspots that have hidden themselves to show themselves.
    /// </summary>
    public void ShowAllHotspots()
    {
        // Before any hide the list is null and nothing happens; entries destroyed since the hide
        // are skipped by Unity's null check.
        if (changedHotSpots != null && hotspots.Length > -1)
        {
            foreach (GameObject objects in changedHotSpots)
            {
                if (objects != null)
                {
                    HoverHotSpot hotspot = objects.GetComponent<HoverHotSpot>();
                    hotspot.ShowSelf();
                }
            }
        }
    }
}
