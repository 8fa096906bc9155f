/*
 * Runs coroutines for code that has no MonoBehaviour, on one lazily created host object.
 */
using System.Collections;
using UnityEngine;

public class TimeController : MonoBehaviour
{
    private static TimeController s_runner;

    public static void RunCoroutine(IEnumerator routine)
    {
        // The host is recreated if it is missing or has been destroyed.
        if (s_runner == null)
        {
            s_runner = new GameObject("TimeController").AddComponent<TimeController>();
        }
        s_runner.StartCoroutine(routine);
    }
}
