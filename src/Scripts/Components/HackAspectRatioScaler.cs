/*
 * Shrinks this RectTransform and pulls its edges in according to the screen's aspect ratio. This
 * runs each time the component is enabled or the "Force scale" context menu entry is used. It
 * finds and caches the scene's ReferenceCanvasScaler and the nearest parent Canvas, and does
 * nothing unless both are found.
 */
using UnityEngine;
using UnityEngine.UI;

public class HackAspectRatioScaler : MonoBehaviour 
{
   
    public const float FOUR_BY_THREE_ASPECT_VALUE = 4.0f / 3.0f;
    public const float SIXTEEN_BY_NINE_ASPECT_VALUE = 16.0f / 9.0f;

    private ReferenceCanvasScaler m_referenceCanvasScaler;
    private Canvas m_parentCanvas;


    [HideInInspector]
    public Vector2 lowerLeftOffset = new Vector2(-152.1952f, 128.6252f);
    [HideInInspector]
    public Vector2 upperRightOffset = new Vector2(168.8048f, -128.6248f);

    [ContextMenu("Force scale")]
    private void OnEnable()
    {
        FindReferenceCanvasScaler();
        FindParentCanvas();

        if (m_referenceCanvasScaler != null && m_parentCanvas != null)
        {
            // Reads the Canvas directly rather than the canvas property, which stays null until
            // that component's Start has run.
            float referenceScaleFactor = m_referenceCanvasScaler.GetComponent<Canvas>().scaleFactor;

            // The reference canvas scale divided by the parent canvas scale, capped to 0..1: a
            // reference of 2 and a parent of 4 give 0.5.
            float scaleFactor = 1.0f / m_parentCanvas.scaleFactor * referenceScaleFactor;
            scaleFactor = Mathf.Clamp(scaleFactor, 0.0f, 1.0f);
            float currentAspect = (float)Screen.width / Screen.height;
            currentAspect = Mathf.Max(currentAspect, FOUR_BY_THREE_ASPECT_VALUE);
            currentAspect = Mathf.Min(currentAspect, SIXTEEN_BY_NINE_ASPECT_VALUE);
            // Aspect is clamped to 4:3..16:9 and mapped linearly to 1..0, so full offsets apply at
            // 4:3 and none at 16:9; an aspect of 1.5 gives 1 - 0.1667/0.4444 = 0.625.
            float inverseRatio = 1.0f - (currentAspect - FOUR_BY_THREE_ASPECT_VALUE) / (SIXTEEN_BY_NINE_ASPECT_VALUE - FOUR_BY_THREE_ASPECT_VALUE );

            var rt = GetComponent<RectTransform>();
            rt.localScale = new Vector3(scaleFactor, scaleFactor, 1);
            rt.offsetMin = lowerLeftOffset * inverseRatio;
            rt.offsetMax = upperRightOffset * inverseRatio;
        }
    }

    private void FindReferenceCanvasScaler()
    {
        if (m_referenceCanvasScaler == null)
        {
            m_referenceCanvasScaler = FindObjectOfType<ReferenceCanvasScaler>();
        }
    }

    private void FindParentCanvas()
    {
        if (m_parentCanvas == null)
        {
            m_parentCanvas = GetComponentInParent<Canvas>();
        }
    }
}
