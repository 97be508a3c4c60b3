/*
 * Holds a per-scene array of track numbers set in the inspector.
 */
using UnityEngine;

public class SceneMusicInfo : MonoBehaviour
{
    public int[] tracksWanted;
}
