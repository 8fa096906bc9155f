/// <summary>
/// Global flag for displaying speed in miles per hour.
/// </summary>
public static class UserSettings
{
    public static bool isSpeedMph { get; set; }
}
