/*
 * Plays the staged reveal of a reward screen: the panel fades in, then the badge appears and
 * pulses, then dividers, reward cards and buttons appear, and finally a badge add-on animation
 * runs. The add-on is either the chevron or the boss animation, chosen by the entry method.
 * AnimateLevelUp and AnimateChapterReward store the items viewer and the add-on, call Prepare to
 * reset every element to its hidden start state, then run the DoAnimate coroutine. Skip, Release
 * and OnDestroy all go through FinishAnimations, which stops the coroutine, kills the tweens and
 * snaps every element to its final visible state.
 */
using System.Collections;
using DG.Tweening;
using UI.Context.Rewards.Animations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Context.Finish.Animations
{
    public class RewardsAnimation : MonoBehaviour
    {
        /// <summary>
        /// All durations are in seconds and pass through ApplyTimeScale before use; with TIME_SCALE
        /// at 1 they play unchanged, so the badge phase takes about 0.4 + 0.5 + 0.5 = 1.4 s plus a
        /// frame.
        /// </summary>
        private const float MAIN_CANVAS_APPEAR_DURATION = 0.4f;
        private const float BADGE_SCALE_DURATION = 0.5f;
        private const float BADGE_TEXT_SCALE_DURATION = 0.4f;
        /// <summary>
        /// Time for one full 360-degree turn of the highlight, which then loops for as long as the
        /// screen lives.
        /// </summary>
        private const float HIGHLIGHT_ROTATION_PERIOD = 30f;
        private const float REWARD_LIST_APPEAR_DURATION = 0.4f;
        private const float REWARD_ITEM_SCALE_DURATION = 0.6f;
        private const float TIME_SCALE = 1f;

        public CanvasGroup mainCanvasGroup;
        public CanvasGroup badgeTextsCanvasGroup;
        public CanvasGroup rewardListCanvasGroup;
        public Image badge;
        public Transform badgeHighlight;
        public Image outerBadgeFrame;

        public Image[] dividers;
        public Button[] buttons;

        public ChevronAnimation chevron;
        public BossAnimation bossAnimation;
        public Button skipArea;

        private ItemsViewer m_itemsViewer;

        /// <summary>
        /// Add-on that receives Prepare, Animate, Skip and Release; it is null until AnimateLevelUp
        /// or AnimateChapterReward runs, and Prepare and DoAnimate dereference it without a check.
        /// </summary>
        private IRewardBadgeExtAnimation m_badgeExtAnimation;

        /// <summary>
        /// Passed unchanged to the add-on's Prepare and Animate; only AnimateChapterReward writes
        /// it (the chapter id), so AnimateLevelUp passes whatever value the field already holds.
        /// </summary>
        private object m_badgeExtAnimationParams;

        public RewardsAnimation()
        {
        }

        /// <summary>
        /// Shows a static boss portrait for a character; it starts no coroutine and calls neither
        /// Prepare nor the add-on, only the skip area is turned off.
        /// </summary>
        public void AnimateGameStoryReward(int characterId)
        {
            chevron.gameObject.SetActive(false);

            bossAnimation.gameObject.SetActive(true);
            bossAnimation.cross.SetAlpha(0);

            bossAnimation.bossIcon.SetAlpha(1);
            // The avatar is set from the id first; when the character is found in the model, its
            // sprite then replaces it.
            bossAnimation.bossIcon.SetAvatar(characterId);

            var model = DI.DependencyInjector.Resolve<DB.BaseModel>();
            var character = model.GetById<DB.Meta.MonologueCharacterMetaGrom>(characterId);

            if (character != null)
            {
                bossAnimation.bossIcon.SetSprite(UIUtils.LoadCharacterSprite(character.avatar));
                bossAnimation.gameObject.SetActive(true);
            }

            SetSkipAreaEnabled(false);
        }

        public void AnimateLevelUp(ItemsViewer itemsViewer, AudioClip audioClip)
        {
            m_itemsViewer = itemsViewer;
            m_badgeExtAnimation = chevron;

            chevron.gameObject.SetActive(true);
            bossAnimation.gameObject.SetActive(false);

            // Prepare must run after m_badgeExtAnimation is assigned, because it forwards to the
            // add-on's Prepare.
            Prepare();
            StartCoroutine(DoAnimate(audioClip));
        }

        public void AnimateChapterReward(int chapterId, ItemsViewer itemsViewer, AudioClip audioClip)
        {
            m_itemsViewer = itemsViewer;
            m_badgeExtAnimation = bossAnimation;
            m_badgeExtAnimationParams = chapterId;

            chevron.gameObject.SetActive(false);
            bossAnimation.gameObject.SetActive(true);

            Prepare();
            StartCoroutine(DoAnimate(audioClip));
        }

        private void OnDestroy()
        {
            // Passing true also stops the endless highlight rotation, so no looping tween is left
            // targeting a destroyed transform.
            FinishAnimations(finishLoops: true);
        }

        public void Skip()
        {
            // A skip leaves the highlight rotation running so the finished screen still spins;
            // Release passes true to stop it as well.
            FinishAnimations(finishLoops: false);
            if (m_badgeExtAnimation != null)
            {
                m_badgeExtAnimation.Skip(TIME_SCALE);
            }
        }

        public void Release()
        {
            FinishAnimations(finishLoops: true);
            if (m_badgeExtAnimation != null)
            {
                m_badgeExtAnimation.Release();
            }
        }

        private void SetSkipAreaEnabled(bool on)
        {
            skipArea.interactable = on;
            skipArea.gameObject.SetActive(on);
        }

        /// <summary>
        /// Brings every element to the end state of DoAnimate no matter how far it got: tweens are
        /// killed first so none can overwrite the values set below. The outer frame is hidden
        /// instead of left faded, and every reward card is snapped to scale 1.
        /// </summary>
        private void FinishAnimations(bool finishLoops)
        {
            SetSkipAreaEnabled(false);

            StopAllCoroutines();

            DOTween.Kill(mainCanvasGroup);
            DOTween.Kill(badgeTextsCanvasGroup);
            DOTween.Kill(badgeTextsCanvasGroup.transform);
            DOTween.Kill(rewardListCanvasGroup);
            DOTween.Kill(badge);
            DOTween.Kill(badge.transform);
            DOTween.Kill(outerBadgeFrame);
            DOTween.Kill(outerBadgeFrame.transform);

            if (finishLoops)
            {
                DOTween.Kill(badgeHighlight.transform);
                badgeHighlight.transform.rotation = Quaternion.identity;
            }

            if (m_itemsViewer != null)
            {
                // m_itemsViewer is null until one of the animate methods has run, so a Skip before
                // that only resets the badge elements.
                foreach (IViewableItemCard item in m_itemsViewer.items)
                {
                    AnimateRewardItem(item, instantly: true);
                }
            }

            mainCanvasGroup.alpha = 1;
            badgeTextsCanvasGroup.alpha = 1;
            badge.SetAlpha(1);
            badge.transform.localScale = Vector3.one;
            rewardListCanvasGroup.alpha = 1;

            badgeTextsCanvasGroup.transform.localScale = Vector3.one;
            outerBadgeFrame.gameObject.SetActive(false);

            foreach (Button button in buttons)
            {
                button.transform.localScale = Vector3.one;
            }

            foreach (Image divider in dividers)
            {
                divider.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Sets the hidden start values that the DoAnimate tweens animate away from, and turns on
        /// the skip area so the player can cut the sequence short.
        /// </summary>
        private void Prepare()
        {
            SetSkipAreaEnabled(true);

            // Dividers start with zero width but full height, so AppearDividers only has to grow
            // them along X.
            var DIVIDER_STARTING_SCALE = new Vector3(0f, 1f, 1f);

            mainCanvasGroup.alpha = 0;
            badgeTextsCanvasGroup.alpha = 0;
            rewardListCanvasGroup.alpha = 0;

            badge.SetAlpha(0);
            badge.transform.localScale = Vector3.zero;
            // The badge texts start at double size and shrink to 1 while fading in.
            badgeTextsCanvasGroup.transform.localScale = 2f * Vector3.one;
            badgeHighlight.transform.rotation = Quaternion.identity;

            outerBadgeFrame.SetAlpha(0);
            outerBadgeFrame.transform.localScale = Vector3.one;
            outerBadgeFrame.gameObject.SetActive(true);

            foreach (Button button in buttons)
            {
                button.transform.localScale = Vector3.zero;
            }

            foreach (Image divider in dividers)
            {
                divider.transform.localScale = DIVIDER_STARTING_SCALE;
            }

            m_badgeExtAnimation.Prepare(m_badgeExtAnimationParams);
        }

        private float ApplyTimeScale(float t)
        {
            return t * TIME_SCALE;
        }

        /// <summary>
        /// Each WaitForCompletion makes the coroutine wait for that tween; fades started without a
        /// yield run alongside the next steps.
        /// </summary>
        private IEnumerator AppearBadge(AudioClip audioClip)
        {
            yield return mainCanvasGroup.DOFade(1, ApplyTimeScale(MAIN_CANVAS_APPEAR_DURATION)).WaitForCompletion();

            badge.DOFade(1, ApplyTimeScale(BADGE_SCALE_DURATION)).SetEase(Ease.OutExpo);
            // One frame passes between the badge fade starting and the highlight rotation
            // starting.
            yield return null;
            // A loop count of -1 repeats forever; with linear easing the highlight turns at a
            // steady 12 degrees per second (360 / 30).
            badgeHighlight.transform.DORotate(Vector3.forward * (360f), ApplyTimeScale(HIGHLIGHT_ROTATION_PERIOD), RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
            yield return badge.transform.DOScale(1, ApplyTimeScale(BADGE_SCALE_DURATION)).WaitForCompletion();

            // The sound plays when the badge reaches full size, at the same moment the texts and
            // outer frame start.
            SoundFxManager.PlayUI(audioClip, false, 1);

            badgeTextsCanvasGroup.DOFade(1, ApplyTimeScale(BADGE_TEXT_SCALE_DURATION));
            badgeTextsCanvasGroup.transform.DOScale(1, ApplyTimeScale(BADGE_TEXT_SCALE_DURATION)).SetEase(Ease.OutBack);

            // The outer frame grows from 1 to 1.25 while fading from full alpha to 0 over 0.5 s,
            // giving a single expanding ring behind the badge.
            outerBadgeFrame.transform.DOScale(1.25f, ApplyTimeScale(BADGE_SCALE_DURATION)).SetEase(Ease.OutExpo);
            outerBadgeFrame.SetAlpha(1);
            yield return outerBadgeFrame.DOFade(0, ApplyTimeScale(BADGE_SCALE_DURATION)).SetEase(Ease.OutCirc).WaitForCompletion();
        }

        private void AppearDividers()
        {
            foreach (var divider in dividers)
            {
                divider.transform.DOScaleX(1, ApplyTimeScale(BADGE_TEXT_SCALE_DURATION)).SetEase(Ease.OutBack);
            }
        }

        private void AppearButtons()
        {
            foreach (Button button in buttons)
            {
                button.transform.DOScale(Vector3.one, ApplyTimeScale(BADGE_TEXT_SCALE_DURATION)).SetEase(Ease.OutBack);
            }
        }

        /// <summary>
        /// When not instant, the card is forced to 1.5 scale and shrinks back to 1 over 0.6 s; a
        /// null main view is skipped.
        /// </summary>
        private void AnimateRewardItem(IViewableItemCard item, bool instantly)
        {
            var cardView = item.GetMainView();
            if (cardView != null)
            {
                if (instantly)
                {
                    cardView.localScale = Vector3.one;
                }
                else
                {
                    cardView.localScale = 1.5f * Vector3.one;
                    cardView.DOScale(Vector3.one, ApplyTimeScale(REWARD_ITEM_SCALE_DURATION)).SetEase(Ease.InOutBack);
                }
            }
        }

        /// <summary>
        /// The card tweens run 0.6 s but only the 0.4 s list fade is awaited, so cards are still
        /// settling when the buttons start to appear.
        /// </summary>
        private IEnumerator AppearRewards()
        {
            foreach (IViewableItemCard item in m_itemsViewer.items)
            {
                AnimateRewardItem(item, instantly: false);
            }

            yield return rewardListCanvasGroup.DOFade(1, ApplyTimeScale(REWARD_LIST_APPEAR_DURATION)).SetEase(Ease.InExpo).WaitForCompletion();
        }

        private IEnumerator DoAnimate(AudioClip audioClip)
        {
            // Waiting one frame before the first tween lets the values set by Prepare take effect
            // first.
            yield return null;

            yield return AppearBadge(audioClip);
            AppearDividers();
            yield return AppearRewards();
            AppearButtons();

            // The skip area is closed once the staged reveal ends; the add-on animation started
            // next is not covered by the skip button.
            SetSkipAreaEnabled(false);

            m_badgeExtAnimation.Animate(TIME_SCALE, m_badgeExtAnimationParams);
        }
    }
}
