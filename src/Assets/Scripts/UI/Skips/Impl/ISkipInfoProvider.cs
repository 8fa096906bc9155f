/*
 * The contract a skip screen uses to get timers, costs and the ad caption, and to carry out skips
 * paid with gold or an ad.
 */
namespace UI.Skips.Impl
{
    public interface ISkipInfoProvider
    {
        string SkipWithAdCaptionLocKey { get; }
        float GetSkipTimerValue();
        int CalculateSkipCost();
        int GetAdSkipTimeInMinutes();
        void ProcessAdShow();
        void ProcessSkipWithGold(int goldCost, MoneyManager moneyMgr);
    }
}
