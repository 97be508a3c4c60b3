/*
 * Pulses the object's scale while it is active: each enable starts a coroutine that grows the
 * scale by 0.3 per second on every axis until x reaches 0.6, shrinks it until x is at most 0.4,
 * then starts itself again.
 */
using System.Collections;
using UnityEngine;

public class IOSButtonAnimation : MonoBehaviour
{
    private void Start()
    {
    }

    private void OnEnable()
    {
        StartCoroutine(Animate());
    }

    private IEnumerator Animate()
    {
        while (transform.localScale.x < 0.6f)
        {
            transform.localScale += new Vector3(0.3f, 0.3f, 0.3f) * Time.deltaTime;
            yield return null;
        }
        while (transform.localScale.x > 0.4f)
        {
            transform.localScale -= new Vector3(0.3f, 0.3f, 0.3f) * Time.deltaTime;
            yield return null;
        }
        StartCoroutine(Animate());
    }
}
