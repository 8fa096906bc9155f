// A campaign id is a multiple of 1000; its chapters (race chains) are numbered from campaign id + 1.
public static class CampaignsIds
{
    public const int MAIN_CAMPAIGN_ID = 5000;
    private const int X_CAMPAIGN_ID = 6000;
    private const int MONO_CAMPAIGN_ID = 7000;
    private const int RANDOM_RACE_CHAINS_ID = 9000;
    private const int CAMPAIGN_STEP = 1000;

    public static int ChapterIdToCampaignId(int chapterId)
    {
        return chapterId - chapterId % CAMPAIGN_STEP;
    }

    public static bool IsValidXId(int campaignId)
    {
        return campaignId == X_CAMPAIGN_ID;
    }

    public static bool IsValidMonoId(int campaignId)
    {
        return campaignId == MONO_CAMPAIGN_ID;
    }

    public static bool IsRandomRaceChainId(int chapterId)
    {
        return ChapterIdToCampaignId(chapterId) == RANDOM_RACE_CHAINS_ID;
    }

    // 0 for the campaign's first chapter
    public static int GetRelativeChainId(int chapterId)
    {
        return chapterId % CAMPAIGN_STEP - 1;
    }
}
