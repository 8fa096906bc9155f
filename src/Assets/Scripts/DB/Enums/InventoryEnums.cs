/*
 * Enumerations for inventory item kinds, booster effects, container kinds and car icon kinds, used
 * by the data records and inventory code.
 */
namespace DB.Enums
{
    public enum InventoryItemType
    {
        /// <summary>
        /// Being first, None is the value of an unset field.
        /// </summary>
        None,
        All,
        Soft,
        Hard,
        Fuel,
        CarDrawing,
        CarPart,
        Booster,
        Container
    }

    public enum BoosterType
    {
        None,
        NitroAdd,
        NitroRecovery,
        NitroRecovery2,
        RPM,
        MoreTime,
        AntiKnockout,
        CleanRideTouch,
        IncreasedDamageToRivals,
        SlowDownRivals
    }

    // The value is the number in the container's icon id (InventoryIDs.GetContainerStringId).
    public enum ContainerType
    {
        None = 0,
        Common = 1,
        Rare = 2,
        ChapterPrePack = 5
    }

    public enum CarIconType
    {
        Big
    }
}
