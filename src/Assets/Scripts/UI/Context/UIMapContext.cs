/*
 * Records the campaign id in RaceContextData and pushes the race chain screen. It then shows that
 * screen's completed stage and returns the screen so callers can poll its animation.
 */
namespace UI.Context
{
    // The world map.
    public class UIMapContext : BaseContext
    {
        public BaseChainContext OpenCampaignRaceChain(int completedStageId, int campaignId, bool instantly)
        {
            RaceContextData.lastCampaignId = campaignId;
            var raceChain = owner.Push<UIRaceChainContext>();
            raceChain.Show(completedStageId, instantly);
            return raceChain;
        }
    }
}
