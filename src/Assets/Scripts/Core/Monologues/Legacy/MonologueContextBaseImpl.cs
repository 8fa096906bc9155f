/*
 * Shows an always-on-top monologue. A static ShowMonologue overload pushes the concrete context
 * onto a ContextOwner. Setup then fills it with a localized, optionally formatted message and
 * character data, and Prepare fades the canvas group in before MonologueAnimator plays its
 * sequence. A tap closes the context only after both the fade and the animator have stopped,
 * unless tutorial animation skipping is on. On deactivation, a non-negative monologue id is stored
 * as viewed, the close callback runs and is cleared, and the fade tween is completed.
 */
using DG.Tweening;
using System;
using DB;
using DI;
using DB.Enums;
using DB.Meta;
using DB.Meta.SmallSerializables;
using SaveData;
using UI.Animation.TweenedComponents;
using UI.Context;
using UI.SmallComponents;
using UnityEngine;
using Utils.CustomEvents;
using DOTweenModuleUI = DG.Tweening.ShortcutExtensions46;

[RequireComponent(typeof(CanvasGroup))]
public class MonologueContextBaseImpl : BaseContext
{
	[Header("Monologue")]
	public MonologueMessagePanel monologuePanel;

	[Header("Tab Box")]
	public GameObject tapBox;
	public TMPro.TextMeshProUGUI tapHintCaption;

	[Header("Fade")]
	public float fadeInDuration = 0.6f;
	public float fadeOutDuration = 0.05f;
	public Ease fadeInEase = Ease.OutExpo;

	/// <summary>
	/// Invoked from OnDeactivate and then cleared, so a callback given for one showing does not
	/// fire again on a later one.
	/// </summary>
	public Action onCloseAction;

	private MonologueAnimator m_animator;
	private Tweener m_fadeInTweener;
	/// <summary>
	/// Id recorded as viewed on close; the dialog-item overload sets it to -1, which OnDeactivate
	/// does not record.
	/// </summary>
	private int m_showedMonologueID;

	private MonologueCharacterOrientation m_characterOrientation;

	public override ContextPreferredOrder preferredDisplayOrder => ContextPreferredOrder.AlwaysOnTop;
	/// <summary>
	/// Blocks only the physical back key, so the device button cannot dismiss the monologue while
	/// other back requests still pass.
	/// </summary>
	public override bool IsBlockingGoingBack(bool isPhysicalKey) => isPhysicalKey;


	#region Lifetime
	private void Awake()
	{
		// Injection is repeated in OnActivate each time the context is shown.
		DependencyInjector.MakeDependenciesInjected(this);
	}

	public virtual void OnTap()
	{
		// Taps during the fade-in or the animator sequence are ignored, so the text cannot be
		// dismissed before it has appeared.
		if (!IsAnimationPlaying())
		{
			Back();
		}
	}

	protected bool IsAnimationPlaying()
	{
		// With skipping on, nothing counts as playing, so the first tap closes the monologue.
		if (Tutors.TutorialHelper.IsSkipAnimations())
			return false;

		if (m_fadeInTweener != null && m_fadeInTweener.IsPlaying())
			return true;

		if (m_animator != null && m_animator.IsPlaying())
			return true;

		return false;
	}
	#endregion

	private void PlayAnimations()
	{
		m_animator.PlaySequence();
	}

	#region Contexts flow
	public override void OnActivate()
	{
		base.OnActivate();

		DependencyInjector.MakeDependenciesInjected(this);
		// Paired with the unsubscribe in OnDeactivate, so each activation holds one handler.
		GlobalEventSystem.GlobalEventSystem<GamePausedEvent>.EventHappened += OnGamePaused;
	}

	private void Prepare(MonologueCharacterOrientation characterOrientation)
	{
		m_characterOrientation = characterOrientation;

		UIUtils.SetText(tapHintCaption, LocDB.Get("#tut_tap_to_continue"));
		monologuePanel.SetOrientation(m_characterOrientation);

		// A new animator is built for each showing, after the orientation has been applied to the
		// panel.
		m_animator = new MonologueAnimator(tapBox, monologuePanel.messageBox, monologuePanel.characterAvatar.gameObject);
		
		// Set to transparent
		AsCanvasGroup().alpha = 0;

		// In skip mode the animated parts are switched on at once and the fade has no completion
		// step. Otherwise the fade runs on unscaled time, so it advances while the game is paused,
		// and PlayAnimations starts the sequence when the fade ends.
		if (Tutors.TutorialHelper.IsSkipAnimations())
		{
			m_animator.SetActive(true);
			m_fadeInTweener =  DOTweenModuleUI.DOFade(AsCanvasGroup(), 1, fadeInDuration).SetEase(fadeInEase);
		}
		else
		{
			m_fadeInTweener = DOTweenModuleUI.DOFade(AsCanvasGroup(), 1, fadeInDuration).SetEase(fadeInEase).OnComplete(PlayAnimations).SetUpdate(true);
		}
	}

	public override void OnDeactivate()
	{
		base.OnDeactivate();

		GlobalEventSystem.GlobalEventSystem<GamePausedEvent>.EventHappened -= OnGamePaused;
		// Ids below zero, such as the -1 used for dialog items, are not saved as viewed.
		if (m_showedMonologueID >= 0)
		{
			var save = DependencyInjector.Resolve<SaveDataProxy>().Get<ViewedMonologuesSaveData>();
			save.SetMonologueViewed(m_showedMonologueID);
		}

		onCloseAction.SafeCall();
		onCloseAction = null;

		// Stop animation
		if (m_fadeInTweener != null)
		{
			// Kill(true) completes the tween before killing it, leaving the canvas fully opaque.
			m_fadeInTweener.Kill(true);
			m_fadeInTweener = null;
		}
	}


	private void OnGamePaused(GamePausedEvent e)
	{
		// When the game pauses, canvas-group tweens are completed and alpha is forced to 1 so the
		// monologue stays visible. Clearing the field stops IsAnimationPlaying from reporting the
		// fade.
		if (e.isPaused)
		{
			var canvasGroup = AsCanvasGroup();
			DOTween.Kill(canvasGroup, true);
			canvasGroup.alpha = 1.0f;
			m_fadeInTweener = null;
		}
	}

	protected CanvasGroup AsCanvasGroup()
	{
		return GetComponent<CanvasGroup>();
	}

	public static void ShowMonologue<T>(ContextOwner owner, GameStoryDialogItem dialogItem, Action callback, MonologuePushMethodType pushMethod)
		where T : MonologueContextBaseImpl
	{
		// Push may return null; in that case nothing is set up and the callback is not called.
		var context = Push<T>(owner, pushMethod);
		if (context != null)
		{
			var baseModel = DependencyInjector.Resolve<BaseModel>();
			var character = baseModel.GetById<MonologueCharacterMetaGrom>(dialogItem.characterId);
			// Passes -1 as the id, so a dialog item is never marked as viewed.
			Setup(context, -1, callback, dialogItem.orientation, dialogItem.messageLocKey, character, dialogItem.locMessageParams);
			// A non-empty answer key replaces the tap-to-continue caption that Prepare set.
			if(!dialogItem.answerLocKey.IsNullOrEmtpy())
                UIUtils.SetText(context.tapHintCaption, LocDB.Get(dialogItem.answerLocKey));
		}
	}

	public static void ShowMonologue<T>(ContextOwner owner, int id, Action callback, MonologuePushMethodType pushMethod, bool forceShow, 
		MonologueCharacterOrientation characterOrientation, params object[] messageParams) where T : MonologueContextBaseImpl
	{
		var save = DependencyInjector.Resolve<SaveDataProxy>().Get<ViewedMonologuesSaveData>();
		// An already viewed monologue is skipped unless forced; the callback then runs at once and
		// no context is pushed.
		if (!forceShow && save.IsMonologueViewed(id))
		{
			callback.SafeCall();
			callback = null;
			return;
		}

		var context = Push<T>(owner, pushMethod);
		if (context != null)
		{
			var baseModel = DependencyInjector.Resolve<BaseModel>();
			var monologue = baseModel.GetById<MonologueMetaGrom>(id);
			var character = baseModel.GetById<MonologueCharacterMetaGrom>(monologue.characterId);
			Setup(context, id, callback, characterOrientation, monologue.message, character, messageParams);
		}
	}

	private static T Push<T>(ContextOwner owner, MonologuePushMethodType pushMethod) where T : MonologueContextBaseImpl
	{
		// HideAllAndPush hides the current stack first; any other method pushes on top. Either
		// way, the instance is then fetched back from the owner.
		if (pushMethod == MonologuePushMethodType.HideAllAndPush)
        {
            owner.HideStackAndPush<T>();
        }
		else
        {
			owner.Push<T>();
        }

        return owner.Get<T>();
	}

	private static void Setup(MonologueContextBaseImpl monologuePanel, int id, Action callback, 
		MonologueCharacterOrientation characterOrientation, string messageLocKey, 
		MonologueCharacterMetaGrom monologueCharacterData, object[] messageParams)
	{    
		// A null callback leaves any existing onCloseAction in place.
		if (callback != null)
			monologuePanel.onCloseAction = callback;

		monologuePanel.Prepare(characterOrientation);
		var localizedMessage = UIUtils.ConvertTagsToTextIcons(LocDB.Get(messageLocKey));

		// Placeholders are filled only when parameters are given. For example, a message "Collect
		// {0}" with params {5} becomes "Collect 5".
		if (messageParams != null && messageParams.Length > 0)
		{
			localizedMessage = string.Format(localizedMessage, messageParams);
		}

		// Without character data, SetData gets a null sprite, which hides the avatar, and the
		// title is left empty.
		if (monologueCharacterData != null)
		{
			var localizedTitle = LocDB.Get(monologueCharacterData.name);
			monologuePanel.SetData(id, UIUtils.LoadCharacterSprite(monologueCharacterData.avatar), localizedTitle, localizedMessage);
		}
		else
		{
			monologuePanel.SetData(id, null, string.Empty, localizedMessage);
		}
	}

    protected virtual void SetData(int monologueID, Sprite characterSprite, string localizedTitle, string localizedMessage)
	{
		m_showedMonologueID = monologueID;

		monologuePanel.characterAvatar.sprite = characterSprite;
        // The avatar object is shown only when a sprite was loaded.
        monologuePanel.characterAvatar.gameObject.SetActive(characterSprite != null);
		monologuePanel.messageText.text = localizedMessage;
		monologuePanel.titleText.text = localizedTitle;
	}
	#endregion
}
