/*
 * Moves the first child ScrollRect by speed, in normalized units per second, every frame. It
 * pauses while a drag is in progress, using a flag the drag handlers set and clear.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectMove : MonoBehaviour, IBeginDragHandler, IEndDragHandler {

    public Vector2 speed;

    private ScrollRect m_scrollRect;
    private bool m_isDrag;

    private void Awake()
    {
        m_scrollRect = GetComponentInChildren<ScrollRect>();
    }

    void Update()
    {
        if (!m_isDrag && speed != Vector2.zero)
        {
            m_scrollRect.normalizedPosition += speed * Time.deltaTime;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        m_isDrag = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        m_isDrag = false;
    }
}
