// The car part levels are the filter values 1..5; the value is also the index of the filter's toggle.
public enum InventoryFilterType
{
    All = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5,
    CarDrawings,
    Boosters,
    Fuel
}
