using UI.Context;

// The window of a campaign's race chain.
public class UIRaceChainContext : BaseChainContext
{
}
