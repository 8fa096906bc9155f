/*
 * A coroutine that waits one frame, yielding null, then runs the action. It does nothing until it
 * is started with StartCoroutine.
 */
using System;
using System.Collections;

namespace Utils.Timers
{
    public static class CoroutineUtilities
    {
        public static IEnumerator CallOnNextFrame(Action action)
        {
            yield return null;
            action();
        }
    }
}
