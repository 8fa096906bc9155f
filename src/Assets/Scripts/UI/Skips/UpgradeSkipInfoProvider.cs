/*
 * Provides skip data for one car upgrade at a given level, forwarding each query and action to
 * UpgradeService with the same car id, upgrade type and level.
 */
using DB.Meta;
using UnityEngine;

namespace UI.Skips.Impl
{
    public class UpgradeSkipInfoProvider : ISkipInfoProvider
    {
        private UpgradeName m_upgradeType;
        private int m_upgradeLevel;
        private int m_carId;
        private UpgradeService m_carUpgradeService;

        public UpgradeSkipInfoProvider(UpgradeService upgradeService, int carId, UpgradeName upgradeType, int upgradeLevel)
        {
            m_carUpgradeService = upgradeService;
            m_carId = carId;
            m_upgradeType = upgradeType;
            m_upgradeLevel = upgradeLevel;
        }

        public string SkipWithAdCaptionLocKey
        {
            get
            {
                return "#ui_upgrades_process_skip_with_ad";
            }
        }

        public string SkipWithAdDescriptionLocKey
        {
            get
            {
                return "#ui_upgrades_process_skip_with_ad_desc";
            }
        }

        public float GetSkipTimerValue()
        {
            return m_carUpgradeService.GetSetupTimer(m_carId, m_upgradeType, m_upgradeLevel);
        }

        public int CalculateSkipCost()
        {
            return m_carUpgradeService.GetSkipCost(m_carId, m_upgradeType, m_upgradeLevel);
        }

        /// <summary>
        /// Whole minutes only, rounded down; for example, an ad skip of 150 seconds gives 150 / 60
        /// = 2.5, which floors to 2.
        /// </summary>
        public int GetAdSkipTimeInMinutes()
        {
            return Mathf.FloorToInt(DB.Globals.GlobalParams.instance.ads.upgradeSkipTimeSec / 60f);
        }

        public void ProcessAdShow()
        {
            m_carUpgradeService.SkipTimeForUpgradeWithAD(m_carId, m_upgradeType, m_upgradeLevel);
        }

        /// <summary>
        /// The gold is taken before the upgrade is delivered; the cost comes from the caller as
        /// passed and is not recalculated here.
        /// </summary>
        public void ProcessSkipWithGold(int goldCost, MoneyManager moneyMgr)
        {
            moneyMgr.SubGold(goldCost);
            m_carUpgradeService.ForceDeliveryUpgrade(m_carId, m_upgradeType, m_upgradeLevel);
        }
    }
}
