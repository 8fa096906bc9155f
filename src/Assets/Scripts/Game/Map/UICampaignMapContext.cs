// The map of one campaign's chapters, opened from the world map.
public class UICampaignMapContext : BaseContext
{
}
