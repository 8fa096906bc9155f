/*
 * A database row for a car mechanic: its id, the store item that sells it, and whether it is owned
 * by default.
 */
using DB;

namespace MivatroDatabase
{
    public class CarMechanicMetaMivatro : IDbItem
    {
        public int id { get; set; }
        public int storeItemId { get; set; }
        public bool ownedByDefault { get; set; }
    }
}
