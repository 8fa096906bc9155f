/*
 * A context that shows a stage-complete mark and can pop it in with a DOTween scale tween. Callers
 * poll IsAnimating to wait for the tween to finish.
 */
using DG.Tweening;
using UnityEngine;

namespace UI.Context
{
    public class BaseChainContext : BaseContext
    {
        private const float STAGE_COMPLETE_DURATION = 1f;

        public Transform completedStageMark;

        private bool m_isAnimating;

        // marks the completed stage (if any) with a tween unless shown instantly
        public void Show(int completedStageId, bool instantly)
        {
            // A negative id means no completed stage, and the mark is hidden.
            completedStageMark.gameObject.SetActive(completedStageId >= 0);
            if (completedStageId >= 0 && !instantly)
            {
                m_isAnimating = true;
                // The scale starts at zero so the mark grows to full size over one second. With
                // instantly set, the mark keeps its current scale and the flag stays false.
                completedStageMark.localScale = Vector3.zero;
                completedStageMark.DOScale(1f, STAGE_COMPLETE_DURATION).OnComplete(() => m_isAnimating = false);
            }
        }

        public bool IsAnimating()
        {
            return m_isAnimating;
        }
    }
}
