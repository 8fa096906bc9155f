/*
 * Detects a sustained drag: each sample's time and squared drag are added to a sliding window that
 * is trimmed from the oldest end to at most the time threshold, and when the window's summed
 * squared drag exceeds its threshold DragTriggerEvent fires and the window is emptied.
 */
using System.Collections.Generic;

public class TimeToDragIntegrator
{
    private List<Tuple<float, float>> m_timeToDragIntegrationList;
    private float m_triggeringTimeThreshold;
    private float m_triggeringSqrDragDistanceThreshold;
    private float m_currentlyIntegratedTime;
    private float m_currentlyIntegratedSqrDrag;
    public event System.Action DragTriggerEvent;

    public TimeToDragIntegrator(float triggeringTimeThreshold, float triggeringSqrDragDistanceThreshold)
    {
        m_triggeringTimeThreshold = triggeringTimeThreshold;
        m_triggeringSqrDragDistanceThreshold = triggeringSqrDragDistanceThreshold;
        m_timeToDragIntegrationList = new List<Tuple<float, float>>(20);
        m_currentlyIntegratedTime = 0.0f;
    }

    public void AddTimedDrag(float time, float sqrDrag)
    {
        m_timeToDragIntegrationList.Add(new Tuple<float, float> { first = time, second = sqrDrag });
        m_currentlyIntegratedTime += time;
        m_currentlyIntegratedSqrDrag += sqrDrag;
        // Drops oldest samples until the window fits; e.g. threshold 0.5 with samples of 0.2 s
        // each: the third makes 0.6, so the first is dropped leaving 0.4. A single sample longer
        // than the threshold removes itself.
        while (m_currentlyIntegratedTime > m_triggeringTimeThreshold && m_timeToDragIntegrationList.Count > 0)
        {
            Tuple<float, float> tup = m_timeToDragIntegrationList[0];
            m_timeToDragIntegrationList.RemoveAt(0);
            m_currentlyIntegratedTime -= tup.first;
            m_currentlyIntegratedSqrDrag -= tup.second;
        }
        if (m_currentlyIntegratedSqrDrag > m_triggeringSqrDragDistanceThreshold)
        {
            DragTriggerEvent.SafeCall();
            m_currentlyIntegratedTime = 0.0f;
            m_currentlyIntegratedSqrDrag = 0.0f;
            m_timeToDragIntegrationList.Clear();
        }
    }

}
