/// <summary>
/// A garage state with no enter behaviour of its own beyond BaseState.
/// </summary>
public class GarageGUIState : BaseState
{
}
