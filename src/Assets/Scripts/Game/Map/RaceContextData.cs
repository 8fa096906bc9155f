/*
 * Holds the shared race selection; TrackBuilder reloads its track whenever lastStage changes.
 */
using DB.Meta;

public static class RaceContextData
{
    public static int lastCampaignId { get; set; } = CampaignsIds.MAIN_CAMPAIGN_ID;
    public static StageMetaGrom lastStage { get; set; }
}
