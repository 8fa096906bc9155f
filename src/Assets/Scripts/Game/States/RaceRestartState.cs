/// <summary>
/// A state with no members; entering it only runs the empty base OnEnter.
/// </summary>
public class RaceRestartState : BaseState
{
}
