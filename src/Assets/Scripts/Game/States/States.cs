/*
 * Holds the single current game state and switches it, telling listeners after each switch.
 */
using System;
using Utils.CustomEvents;

public static class States
{
    public static event Action<BaseState> onEnterToNewState;

    public static BaseState current { get; private set; }

    public static void Change<T>() where T : BaseState, new()
    {
        // current is set before OnEnter, so OnEnter already sees the new state; the old state gets
        // no exit call.
        current = new T();
        current.OnEnter();
        onEnterToNewState.Call(current);
        GlobalEventSystem.GlobalEventSystem<GameStateViewReadyEvent>.Raise(new GameStateViewReadyEvent(typeof(T)));
    }
}
