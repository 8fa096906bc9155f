/*
 * One static event per event type T; Raise passes e to that type's subscribers, if any.
 */
using System;

namespace GlobalEventSystem
{
    public static class GlobalEventSystem<T>
    {
        public static event Action<T> EventHappened;

        public static void Raise(T e)
        {
            if (EventHappened != null)
            {
                EventHappened(e);
            }
        }
    }
}
