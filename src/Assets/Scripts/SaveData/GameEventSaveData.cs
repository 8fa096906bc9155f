/*
 * One queued game event, stored as a type string plus two integers.
 */
namespace SaveData
{
    public class GameEventSaveData
    {
        public string type;
        public int intData1;
        public int intData2;
    }
}
