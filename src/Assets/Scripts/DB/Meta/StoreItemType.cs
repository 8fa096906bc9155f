/*
 * Kinds of store item: Soft, Hard and Special.
 */
namespace DB.Meta
{
    public enum StoreItemType
    {
        Soft,
        Hard,
        Special
    }
}
