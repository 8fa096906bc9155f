using UnityEngine;

// A level object placeholder: spawns its object in place on Start and keeps the object's category and day/night switcher.
public abstract class ObjectRandomView : MonoBehaviour
{
	protected bool m_isSpawned;
	protected GameObject m_spawnedObj;

	public LevelObjectCategory category { get; private set; }
	public DayNightSwitcher dayNightSwitcher { get; private set; }

	private void Start()
	{
		SpawnObject();
		category = GetLevelObjectCategory();
		dayNightSwitcher = GetDayNightSwitcher();
	}

	public abstract bool GetBounds(out Bounds bounds);

	protected abstract void SpawnObject();

	protected abstract LevelObjectCategory GetLevelObjectCategory();

	protected abstract DayNightSwitcher GetDayNightSwitcher();
}
