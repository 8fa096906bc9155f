/*
 * The two monologue character orientations, Left and Right.
 */
namespace UI.SmallComponents
{
	public enum MonologueCharacterOrientation
	{
		Left,
		Right
	}
}
