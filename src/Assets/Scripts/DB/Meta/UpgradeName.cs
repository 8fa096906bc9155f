namespace DB.Meta
{
    // values follow the order of the upgrade sprites (UpgradeImage uses the number as the index)
    public enum UpgradeName
    {
        None = -1,
        Turbo,
        Ecu,
        PistonBlock,
        Exhaust,
        Crankshaft,
        Clutch,
        Differential,
        Gearbox,
        Dampers,
        AntiRoll,
        Wheels
    }
}
