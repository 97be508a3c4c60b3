/*
 * A MonoBehaviour through which any code can start Unity coroutines.
 */
namespace Pewter.Core
{
    using System.Collections;
    using UnityEngine;

    public class CoroutineManager : MonoBehaviour
    {
        public void StartCoroutineEx(IEnumerator coroutine)
        {
            base.StartCoroutine(coroutine);
        }
    }
}
