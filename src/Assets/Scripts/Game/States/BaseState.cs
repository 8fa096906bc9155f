/// <summary>
/// Base of all game states; States.Change calls OnEnter once on each new state, and by default it
/// does nothing.
/// </summary>
public abstract class BaseState
{
    public virtual void OnEnter()
    {
    }
}
