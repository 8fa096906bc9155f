public partial class TimeTracker : UnityEngine.MonoBehaviour
{
	public enum TimerTypeEnum
	{
		Unprotected = 0,
		Positive,
		Negative
	};

	/// <summary>
	/// Durations in seconds, matching GetCurrentTimeInSec; TIME_WEEK is 7 × TIME_DAY and TIME_MONTH
	/// is 31 × TIME_DAY.
	/// </summary>
	public const long TIME_MINUTE = 60;
	public const long TIME_HOUR = 3600;
	public const long TIME_DAY = 86400;
	public const long TIME_WEEK = 604800;
	public const long TIME_MONTH = 2678400;

	[DI.Dependency] SaveData.SaveDataProxy m_prefs;

	long m_timeInFrame;

	/// <summary>
	/// Cached save data used by Save and FilterByName; timer lookups instead fetch from m_prefs on
	/// each call.
	/// </summary>
	private SaveData.TimeTrackerSaveData m_info;

	public static TimeTracker instance 
    {
		get;
		private set;
	}

	/// <summary>
	/// Raised from OnApplicationPause with the pause flag, both when pausing and when resuming,
	/// after any save.
	/// </summary>
	public static System.Action<bool> onApplicationPause;

	public bool DoesTimerExist(string timerName)
	{
		return GetAllTimers().ContainsKey(timerName);
	}

	#region Get utilits
	private System.Collections.Generic.Dictionary<string, SaveData.TimeTrackerInfoNode> GetAllTimers()
	{
		return m_prefs.Get<SaveData.TimeTrackerSaveData>().estimatedTimes;
	}

	/// <summary>
	/// A missing timer reads as 0, the same as an expired one; use DoesTimerExist to tell them
	/// apart.
	/// </summary>
	public long GetTimeLeft(string timerName)
	{
		return GetTimeLeft(m_prefs.Get<SaveData.TimeTrackerSaveData>(), timerName);
	}

	#region Public
	public long GetTimePassed(string timerName)
	{
		SaveData.TimeTrackerInfoNode node;
		if (GetAllTimers().TryGetValue(timerName, out node))
		{
			long currentTimeInSec = GetCurrentTimeInSec();
			long timerStartTime = node.startTime;
			// Clamped so a start time ahead of now, such as after a positive ShiftTimerStart,
			// reports 0 instead of a negative count.
			return System.Math.Max(0, currentTimeInSec - timerStartTime);
		}
		return 0;
	}
	#endregion
	#endregion

	#region User Utilit
	public void SetupTimer(string timerName, long duration)
	{
		SetupTimer(m_prefs.Get<SaveData.TimeTrackerSaveData>(), timerName, duration);
	}

    public void ShiftTimerStart(string timerName, long shiftDelta)
    {
        SaveData.TimeTrackerInfoNode node;
        if (GetAllTimers().TryGetValue(timerName, out node))
        {
            // A positive delta moves the start later, adding that many seconds to GetTimeLeft;
            // unknown names are ignored and nothing is saved.
            node.startTime += shiftDelta;
            Save();
        }
    }

    /// <summary>
    /// Copies a timer's raw start and duration out, writing 0 for both when the name is unknown;
    /// RestoreTimer takes the same pair back.
    /// </summary>
    public void SaveTimerValues(string timerName, out long startTime, out long duration)
    {
        SaveData.TimeTrackerInfoNode node;
        if (GetAllTimers().TryGetValue(timerName, out node))
        {
            startTime = node.startTime;
            duration = node.duration;
        }
        else
        {
            startTime = 0;
            duration = 0;
        }
    }

    public void DownAllTimersDebug()
    {
    }

    /// <summary>
    /// Unlike SetupTimer, keeps the given start time instead of resetting it to now, creating the
    /// entry when missing, then saves.
    /// </summary>
    public void RestoreTimer(string timerName, long startTime, long duration)
    {
        SaveData.TimeTrackerInfoNode node;
        if (!GetAllTimers().TryGetValue(timerName, out node))
        {
            node = new SaveData.TimeTrackerInfoNode();
            GetAllTimers().Add(timerName, node);
        }
        node.startTime = startTime;
        node.duration = duration;
        Save();
    }

    public void RemoveTimer(string timerName)
    {
        if (GetAllTimers().Remove(timerName))
        {
            Save();
        }
    }

    /// <summary>
    /// Re-reads the cached save data from m_prefs before saving; called again whenever player data
    /// is applied from the server.
    /// </summary>
    public void ForceReload()
    {
        Load();
        Save();
    }

    private void Load()
    {
        m_info = m_prefs.Get<SaveData.TimeTrackerSaveData>();
    }

    private void Save()
    {
        if (m_info == null)
        {
            m_info = m_prefs.Get<SaveData.TimeTrackerSaveData>();
        }

        m_info.ForceSave();
    }

    public void FilterByName(System.Func<string, bool> validationFunc)
    {
        if (m_info == null)
        {
            m_info = m_prefs.Get<SaveData.TimeTrackerSaveData>();
        }

        m_info.FilterByName(validationFunc);
    }
    #endregion

    #region Utilit
    /// <summary>
    /// Whole seconds of the current UTC time, counted from DateTime's tick origin; the division
    /// truncates any fraction.
    /// </summary>
    public static long GetCurrentTimeInSec()
    {
        return System.DateTime.UtcNow.Ticks / System.TimeSpan.TicksPerSecond;
    }
    #endregion

    #region Unity methods
    /// <summary>
    /// Injects m_prefs and other dependencies first, then registers this component as the static
    /// instance through the helper.
    /// </summary>
    private void Awake()
	{
		DI.DependencyInjector.MakeDependenciesInjected(this);
        instance = UnityExtensions.InitInstance(this, instance);
	}

	private void OnDestroy()
	{
        instance = UnityExtensions.ReleaseInstance(this, instance);
	}

	private void Start()
	{
		GlobalEventSystem.GlobalEventSystem<Utils.CustomEvents.PlayerDataHasAppliedFromServerEvent>.EventHappened += OnPlayerDataDownloaded;
		Load();
	}

	private void OnPlayerDataDownloaded(Utils.CustomEvents.PlayerDataHasAppliedFromServerEvent eventData)
	{
		ForceReload();
	}

	private void OnApplicationQuit()
	{
		Save();
	}

	/// <summary>
	/// Saves only when pausing, not on resume; the static callback hears both states.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			Save();
		}
        onApplicationPause.Call(pauseStatus);
	}
    #endregion
}

#region Static part
public partial class TimeTracker
{
    public static System.Collections.Generic.Dictionary<string, SaveData.TimeTrackerInfoNode> GetAllTimers(SaveData.TimeTrackerSaveData saveData)
    {
        return saveData.estimatedTimes;
    }

    public static long GetTimeLeft(SaveData.TimeTrackerSaveData saveData, string timerName)
    {
        SaveData.TimeTrackerInfoNode node;
        if (GetAllTimers(saveData).TryGetValue(timerName, out node))
        {
            long currentTimeInSec = GetCurrentTimeInSec();
            long duration = node.duration;
            long timerStartTime = node.startTime;
            // Remaining seconds: duration minus elapsed, floored at 0. Example: duration 300,
            // start 1000, now 1120 gives 300 − 120 = 180; at now 1400 it would be −100, returned
            // as 0.
            return System.Math.Max(0, duration - (currentTimeInSec - timerStartTime));
        }
        return 0;
    }

    public static void SetupTimer(SaveData.TimeTrackerSaveData saveData, string timerName, long duration)
    {
        SaveData.TimeTrackerInfoNode node;
        if (!GetAllTimers(saveData).TryGetValue(timerName, out node))
        {
            node = new SaveData.TimeTrackerInfoNode();
            GetAllTimers(saveData).Add(timerName, node);
        }
        node.duration = duration;
        // Start is always reset to now, so calling this on a running timer restarts it; ForceSave
        // persists right away.
        node.startTime = GetCurrentTimeInSec();
        saveData.ForceSave();
    }

    public static bool DoesTimerExist(SaveData.TimeTrackerSaveData saveData, string timerName)
    {
        return GetAllTimers(saveData).ContainsKey(timerName);
    }

}
#endregion
