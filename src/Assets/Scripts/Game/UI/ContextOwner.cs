/*
 * Manages a stack of UI contexts on its canvas. Push loads a context prefab, inserts it by display
 * order and activates it. Remove deactivates and destroys a context and shows again whatever it
 * hid. Transform sibling order is kept equal to stack order, so later entries draw on top.
 * HideStackAndPush and Remove share m_hiddenBy to undo the hiding.
 */
using System.Collections.Generic;
using DI;
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class ContextOwner : MonoBehaviour
{
    public Canvas canvas { get; private set; }

    // bottom to top, kept sorted by preferredDisplayOrder
    private readonly List<BaseContext> m_stack = new List<BaseContext>();
    /// <summary>
    /// Maps each context pushed by HideStackAndPush to the contexts it hid.
    /// </summary>
    private readonly Dictionary<BaseContext, List<BaseContext>> m_hiddenBy = new Dictionary<BaseContext, List<BaseContext>>();

    private void Awake()
    {
        canvas = GetComponent<Canvas>();
    }

    public T Push<T>() where T : BaseContext
    {
        T context = Instantiate(Resources.Load<T>("UI/" + typeof(T).Name));
        context.transform.SetParent(canvas.transform, false);
        // owner and injection are done before OnActivate, so the context can use them there.
        context.owner = this;
        DependencyInjector.MakeDependenciesInjected(context);
        MoveToTop(context);
        context.OnActivate();
        return context;
    }

    public T Get<T>() where T : BaseContext
    {
        for (int i = m_stack.Count - 1; i >= 0; i--)
        {
            // Searches topmost first, and as also matches subclasses of T.
            var context = m_stack[i] as T;
            if (context != null)
            {
                return context;
            }
        }
        return null;
    }

    public T PushOrActivatFromStack<T>() where T : BaseContext
    {
        T context = Get<T>();
        if (context == null)
        {
            return Push<T>();
        }
        // Reactivated and raised without calling OnActivate again.
        context.gameObject.SetActive(true);
        MoveToTop(context);
        return context;
    }

    // hides the whole stack until the pushed context is removed
    public void HideStackAndPush<T>() where T : BaseContext
    {
        // Only contexts active right now are recorded, so ones already hidden stay hidden
        // afterwards.
        var hidden = m_stack.FindAll(item => item.gameObject.activeSelf);
        hidden.ForEach(item => item.gameObject.SetActive(false));
        m_hiddenBy[Push<T>()] = hidden;
    }

    public void UnsafeRemove<T>() where T : BaseContext
    {
        T context = Get<T>();
        if (context != null)
        {
            Remove(context);
        }
    }

    public BaseContext GetTopContextItem(bool includeHidden)
    {
        for (int i = m_stack.Count - 1; i >= 0; i--)
        {
            if (includeHidden || m_stack[i].gameObject.activeSelf)
            {
                return m_stack[i];
            }
        }
        return null;
    }

    // the physical back key
    public void Back()
    {
        var top = GetTopContextItem(false);
        if (top != null && !top.IsBlockingGoingBack(true))
        {
            Remove(top);
        }
    }

    internal void Remove(BaseContext context)
    {
        m_stack.Remove(context);
        context.OnDeactivate();
        Destroy(context.gameObject);
        List<BaseContext> hidden;
        if (m_hiddenBy.TryGetValue(context, out hidden))
        {
            m_hiddenBy.Remove(context);
            // Contexts removed in the meantime are skipped.
            hidden.FindAll(m_stack.Contains).ForEach(item => item.gameObject.SetActive(true));
        }
    }

    private void MoveToTop(BaseContext context)
    {
        m_stack.Remove(context);
        int index = m_stack.Count;
        // Walks down past entries of higher order: with [A 0, M 2], pushing B 0 gives [A, B, M].
        while (index > 0 && m_stack[index - 1].preferredDisplayOrder > context.preferredDisplayOrder)
        {
            index--;
        }
        m_stack.Insert(index, context);
        // Moves every context to the last sibling in stack order, which rebuilds the draw order.
        m_stack.ForEach(item => item.transform.SetAsLastSibling());
    }
}
