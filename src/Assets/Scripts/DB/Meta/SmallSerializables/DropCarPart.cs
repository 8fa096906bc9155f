/*
 * A car part drop; it is empty without a part id or with a count below one.
 */
namespace DB.Meta.SmallSerializables
{
    public class DropCarPart
    {
        public string carPartId { get; set; }
        public int count { get; set; }

        public bool isEmpty
        {
            get { return string.IsNullOrEmpty(carPartId) || count <= 0; }
        }
    }
}
