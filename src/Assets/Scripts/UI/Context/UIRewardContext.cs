/*
 * A modal reward screen that fills its texts, garage button and fuel message for one of four
 * reward kinds, hands the reward to a RewardPanel, then starts the matching animation on the
 * RewardsAnimation attached to the same object. Awake caches that animation and resolves the
 * chapter manager, so a Link method must not run before Awake. m_carId is set by the chapter and
 * level-up links; it decides whether the garage button shows and which car ToGarageButton
 * preselects. OkButton and ToGarageButton both raise RewardGainedEvent, and OnDeactivate releases
 * the animation and the panel before the base deactivation.
 */
using System;
using System.Collections.Generic;
using DB.Meta;
using DI;
using GearStore;
using DB.Meta.SmallSerializables;
using TMPro;
using UI.Context;
using UI.Context.Finish.Animations;
using UnityEngine;

[RequireComponent(typeof(RewardsAnimation))]
public class UIRewardContext : BaseContext {
	public AudioClip rewardClip;

    public GameObject garageButton;
    public RectTransform fuelRestoredMessage;

    public RewardPanel rewardPanel;

    [Header("Texts")]
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI badgeSubtitle;
    public TextMeshProUGUI rewardsTitle;
    public TextMeshProUGUI rankText;

    public event Action<UIRewardContext> RewardGainedEvent;

    public override ContextPreferredOrder preferredDisplayOrder {
        get { return ContextPreferredOrder.ModalWindow; }
    }

    /// <summary>
    /// Returns true whatever the key, so back navigation never closes this modal on its own.
    /// </summary>
    public override bool IsBlockingGoingBack(bool isPhysicalKey) {
        return true;
    }
    
    /// <summary>
    /// Holds -1 when there is no car to offer.
    /// </summary>
    private int m_carId;
    private RewardsAnimation 	m_animation;
    private Custom.ChapterManager m_chapterManager;


    void Awake() {
        m_animation 	= GetComponent<RewardsAnimation>();
        m_chapterManager = DependencyInjector.Resolve<Custom.ChapterManager>();
    }

    public override void OnDeactivate()
    {
        m_animation.Release();
        rewardPanel.Release();
        base.OnDeactivate();
    }

	public void LinkGameStoryReward(GameStoryReward reward, int characterId) {
        UIUtils.SetActive(fuelRestoredMessage, false);
	    UIUtils.SetActive(levelText, false);
	    UIUtils.SetActive(rankText, false);
        UIUtils.SetActive(garageButton, false);
        UIUtils.SetActive(rewardsTitle,false);
        UIUtils.SetActive(badgeSubtitle, false);
	    rewardPanel.LinkGameStoryReward(reward);
        m_animation.AnimateGameStoryReward(characterId);
	}

    public void HideGarageButton() {
        UIUtils.SetActive(garageButton, false);
    }

	public void LinkChapterReward(ChapterRewardMeta reward, PlayerCarMetaGrom carReward) {
        // The X, mono and random-chain checks come first; only the ordinary-chapter branch
        // replaces the title and uses a numbered subtitle.
        var campaignId = CampaignsIds.ChapterIdToCampaignId(reward.chapterId);
        UIUtils.SetTextLocTag(rewardsTitle, "#ui_level_up_caption");
	    if (CampaignsIds.IsValidXId(campaignId)) {
            UIUtils.SetTextLocTag(badgeSubtitle, "#ui_x_chapter_reward_description");
	    } else if (CampaignsIds.IsValidMonoId(campaignId)) {
            UIUtils.SetTextLocTag(badgeSubtitle, "#ui_mono_chapter_reward_description");
        } else if (CampaignsIds.IsRandomRaceChainId(reward.chapterId)) {
	        UIUtils.SetTextLocTag(badgeSubtitle, "#ui_random_chapter_reward_description");
	    } else {
            UIUtils.SetTextLocTag(rewardsTitle, "#ui_reward_for_chapter");
            var chainId = CampaignsIds.GetRelativeChainId(reward.chapterId);
            // For example, with chainId 0 a chapter before the campaign's last one shows 2 in its
            // subtitle, while the last chapter shows 1.
            if (reward.chapterId < m_chapterManager.GetLastChapterId(RaceContextData.lastCampaignId)) {
                UIUtils.SetTextLocTagFormat(badgeSubtitle, "#ui_chapter_reward_description", chainId+2);
            } else {
                UIUtils.SetTextLocTagFormat(badgeSubtitle, "#ui_last_chapter_reward", chainId+1);
            }
	    }
		// A missing car reward gives -1, which hides the garage button two lines below.
		m_carId = (carReward!=null ? carReward.id : -1);
	    UIUtils.SetActive(levelText, false);
	    UIUtils.SetActive(rankText, false);
        UIUtils.SetActive(garageButton, m_carId != -1);
        fuelRestoredMessage.gameObject.SetActive(false);
        rewardPanel.LinkChapterReward(reward, carReward);
        m_animation.AnimateChapterReward(reward.chapterId, rewardPanel.itemsViewer, rewardClip);
	}

    public void LinkLevelUpReward(ContextOwner owner, int level, DropReward dropReward, List<InventoryItem> generatedItems, bool isFuelRestored)
    {
        UIUtils.SetTextLocTag(rewardsTitle, "#ui_reward_for_level");
        UIUtils.SetTextLocTag(badgeSubtitle, "#ui_level_up_description");

	    UIUtils.SetActive(rankText, false);
        UIUtils.SetActive(levelText, true);
        
	    UIUtils.SetText(levelText, UIUtils.IntToStringAvoidAlloc(level), true);
		var available = CarServiceManager.GetAvailableCarIds(level, true);
	    // Takes the first car id available at this level; an empty list gives -1 and hides the
	    // button.
	    m_carId = available.Count > 0 ? available[0] : -1;
        UIUtils.SetActive(garageButton, m_carId != -1);
        // The fuel message is shown only when fuel was restored, and the increment effect plays on
        // that same message.
        fuelRestoredMessage.gameObject.SetActive(isFuelRestored);
        if (isFuelRestored)
        {
            FuelService.PlayFuelIncrementEffect(fuelRestoredMessage);
        }

        rewardPanel.LinkLevelUpReward(owner, level, dropReward, generatedItems);
        m_animation.AnimateLevelUp(rewardPanel.itemsViewer, rewardClip);
    }

    public void LinkRankUpReward(ContextOwner owner, string rankName, DropReward dropReward, List<InventoryItem> generatedItems, bool isFuelRestored)
    {
        UIUtils.SetTextLocTag(rewardsTitle, "#ui_reward_for_rank");
        UIUtils.SetTextLocTag(badgeSubtitle, "#ui_rank_up_description");

        UIUtils.SetActive(garageButton, false);
        UIUtils.SetActive(levelText, false);
        UIUtils.SetActive(rankText, true);

        UIUtils.SetText(rankText, rankName, true);
        fuelRestoredMessage.gameObject.SetActive(false);
        rewardPanel.LinkRankUpReward(owner, dropReward, generatedItems);
        // Rank-up reuses the level-up animation.
        m_animation.AnimateLevelUp(rewardPanel.itemsViewer, rewardClip);
    }

    public void OnSkipAnimations() {
		m_animation.Skip();
	}

	public void OkButton() {
        // Removes this context from its owner before the event fires, so listeners run after it is
        // gone.
        owner.UnsafeRemove<UIRewardContext>();
	    GeneralExtensions.Call(RewardGainedEvent, this);
	}

	public void ToGarageButton() {
	    // With no car id, only the event is raised and the screen stays open.
	    if (m_carId != -1) {
	        // Closes this screen before the car preference is set and the state switches to the
	        // garage.
	        Back();
            DynamicModels.CarSelection.PreferStartWithCar(m_carId);
            States.Change<GarageGUIState> ();
        }
        GeneralExtensions.Call(RewardGainedEvent, this);
	}
}
