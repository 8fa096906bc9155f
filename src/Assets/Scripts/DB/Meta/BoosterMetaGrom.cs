/*
 * A booster record: an id, an effect type and the localization key its description is read from.
 */
using DB.Enums;

namespace DB.Meta
{
    public class BoosterMetaGrom : IDbItem
    {
        public int id { get; set; }
        public BoosterType type { get; set; }
        public string descriptionKey { get; set; }

        public string GetDescription()
        {
            return LocDB.Get(descriptionKey);
        }
    }
}
