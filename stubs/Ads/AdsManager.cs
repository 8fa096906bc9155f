// Stand-in for the ad network: a rewarded video is always ready, and showing it reports Finished at once (written for this project).
using System;

namespace Ads
{
	public enum CustomShowAdResult
	{
		Finished
	}

	public class AdsManager
	{
		public event Action<CustomShowAdResult> RewardedAdResultEvent;

		public bool IsRewardedVideoAdReady()
		{
			return true;
		}

		public bool ShowRewardedVideoAd()
		{
			RewardedAdResultEvent?.Invoke(CustomShowAdResult.Finished);
			return true;
		}
	}
}
