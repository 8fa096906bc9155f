/*
 * The start time and duration of one tracked entry, both stored as long values.
 */
namespace SaveData
{
    public class TimeTrackerInfoNode
    {
        public long startTime;
        public long duration;
    }
}
