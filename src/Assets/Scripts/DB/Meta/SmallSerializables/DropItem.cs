/*
 * One item stack by string id; it is empty without an id or below count one.
 */
namespace DB.Meta.SmallSerializables
{
    public class DropItem
    {
        public string stringId { get; set; }
        public int count { get; set; }

        public bool isEmpty
        {
            get { return string.IsNullOrEmpty(stringId) || count <= 0; }
        }
    }
}
