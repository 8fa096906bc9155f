/*
 * Gives each data record an integer id.
 */
namespace DB
{
    public interface IDbItem
    {
        int id { get; }
    }
}
