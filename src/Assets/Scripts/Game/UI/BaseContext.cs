/*
 * Base of UI screens managed by ContextOwner. owner is set when the screen is pushed, and Back
 * removes the screen from it, which deactivates and destroys it.
 */
using UI.Context;
using UnityEngine;

public class BaseContext : MonoBehaviour
{
    protected internal ContextOwner owner { get; internal set; }

    public virtual ContextPreferredOrder preferredDisplayOrder
    {
        get { return ContextPreferredOrder.Default; }
    }

    public virtual bool shouldPauseMainRender
    {
        get { return false; }
    }

    public virtual bool IsBlockingGoingBack(bool isPhysicalKey)
    {
        return false;
    }

    public virtual void OnActivate()
    {
    }

    public virtual void OnDeactivate()
    {
    }

    public void Back()
    {
        owner.Remove(this);
    }
}
