/// <summary>
/// A state with no members, adding nothing to BaseState when entered.
/// </summary>
public class RaceRootState : BaseState
{
}
