/// <summary>
/// A state entered like any other, with no members or behaviour of its own.
/// </summary>
public class RaceReloadState : BaseState
{
}
