/*
 * Drives a RectTransform's X and Y scale from its own width-to-height ratio compared with a stored
 * aspect ratio. UpdateRect does the work on enable, whenever the rect's size changes, and whenever
 * aspectMode or aspectRatio is set to a new value; the tracker marks scale as driven while a
 * scaling mode is active and is cleared before each update and on disable. In None mode nothing is
 * scaled, and outside play mode the current ratio is recorded instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Scales a RectTransform according to its aspect ratio.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    [AddComponentMenu("Layout/Aspect To Scale Fitter", 143)]
    [DisallowMultipleComponent]
    public class AspectToScaleFitter : UIBehaviour, ILayoutSelfController
    {
        public enum AspectMode
        {
            None,
            AspectRelative,
            InvertedAspectRelative
        }

        [SerializeField]
        public AspectMode m_AspectMode = AspectMode.None;
        public AspectMode aspectMode
        {
            get { return m_AspectMode; }
            set
            {
                // Setters update only on a real change, so assigning the same value triggers no
                // rescale.
                if (!EqualityComparer<AspectMode>.Default.Equals(m_AspectMode, value))
                {
                    m_AspectMode = value;
                    SetDirty();
                }
            }
        }

        [SerializeField]
        public float m_AspectRatio = 1;
        public float aspectRatio
        {
            get { return m_AspectRatio; }
            set
            {
                if (!EqualityComparer<float>.Default.Equals(m_AspectRatio, value))
                {
                    m_AspectRatio = value;
                    SetDirty();
                }
            }
        }

        [NonSerialized]
        private RectTransform m_Rect;
        private RectTransform rectTransform
        {
            get
            {
                if (m_Rect == null)
                    m_Rect = GetComponent<RectTransform>();
                return m_Rect;
            }
        }

        // field is never assigned warning
        #pragma warning disable 649
        private DrivenRectTransformTracker m_Tracker;
        #pragma warning restore 649

        protected AspectToScaleFitter() {}

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable() {
            m_Tracker.Clear();
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        /// <summary>
        /// Update the rect when its dimensions change.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            UpdateRect();
        }

        private void UpdateRect()
        {
            if (!IsActive())
                return;
            // A zero side would divide by zero in the ratio, so such rects are skipped.
            if (rectTransform.rect.width == 0 || rectTransform.rect.height == 0)
                return;

            m_Tracker.Clear();

            switch (m_AspectMode)
            {
                case AspectMode.None:
                {
                    // The current ratio becomes the reference, clamped to 0.001–1000; localScale
                    // is not touched here, so it keeps whatever the last scaling mode set.
                    if(!Application.isPlaying)
                        m_AspectRatio = Mathf.Clamp(rectTransform.rect.width / rectTransform.rect.height, 0.001f, 1000f);
                    break;
                }
                case AspectMode.AspectRelative:
                case AspectMode.InvertedAspectRelative:
                {
                    m_Tracker.Add(this, rectTransform, DrivenTransformProperties.ScaleX | DrivenTransformProperties.ScaleY);
                    float scaleFactor = rectTransform.rect.width / rectTransform.rect.height;
                    // Example: aspectRatio 2 and a 400×100 rect give scaleFactor 4, so
                    // AspectRelative scales by 4 / 2 = 2 and InvertedAspectRelative by 2 / 4 =
                    // 0.5; a rect matching the stored ratio gets scale 1.
                    float adjust = m_AspectMode == AspectMode.AspectRelative ? (scaleFactor / m_AspectRatio) : (m_AspectRatio / scaleFactor);

                    var targetScale =  Vector3.one * adjust;
                    // Scale is uniform in X and Y; Z keeps its current value since only X and Y
                    // are driven.
                    targetScale.z = rectTransform.localScale.z;
                    rectTransform.localScale = targetScale;
                    break;
                }
            }
        }

        /// <summary>
        /// Layout passes do nothing here; scaling happens only through UpdateRect.
        /// </summary>
        public virtual void SetLayoutHorizontal() {}
        public virtual void SetLayoutVertical() {}

        /// <summary>
        /// Update the rect right away.
        /// </summary>
        protected void SetDirty()
        {
            UpdateRect();
        }
    }
}
