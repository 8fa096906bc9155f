/*
 * Stores the pause flag and raises a GamePausedEvent each time it is set, changed or not.
 */
using Utils.CustomEvents;

public class GameManager
{
	public bool isPaused { get; private set; }

	public void SetGamePause(bool pause)
	{
		isPaused = pause;
		GlobalEventSystem.GlobalEventSystem<GamePausedEvent>.Raise(new GamePausedEvent(pause));
	}
}
