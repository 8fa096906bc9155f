/*
 * A VIP level record with its name.
 */
namespace DB.Meta
{
    public class VIPLevelsMetaGrom : IDbItem
    {
        public int id { get; set; }
        public string name { get; set; }
    }
}
