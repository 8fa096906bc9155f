/*
 * Fades the results in over one second each time the context activates, and exposes a flag that
 * turns true when the fade ends.
 */
using DG.Tweening;
using UnityEngine;

namespace UI.Context
{
    public class UIRaceResultsDetailed : BaseContext
    {
        private const float RESULTS_APPEAR_DURATION = 1f;

        public CanvasGroup resultsCanvasGroup;

        public bool isAnimationFinished { get; private set; }

        public override void OnActivate()
        {
            base.OnActivate();
            // The flag is reset on every activation, so polling sees false until this fade
            // completes.
            isAnimationFinished = false;
            resultsCanvasGroup.alpha = 0;
            resultsCanvasGroup.DOFade(1, RESULTS_APPEAR_DURATION).OnComplete(() => isAnimationFinished = true);
        }
    }
}
