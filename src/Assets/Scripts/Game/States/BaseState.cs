public abstract class BaseState
{
    public virtual void OnEnter()
    {
    }

    public virtual void OnLeave()
    {
    }
}
