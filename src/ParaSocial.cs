/// <summary>
/// Timing values of the lobby: plane upgrades and the energy notification.
/// </summary>
public static class ParaSocial
{
    /// <summary>
    /// Seconds that upgrading a plane takes, by the plane's current level (1 to 7; index 0 is
    /// unused, and level 8 is the last).
    /// </summary>
    public static int[] TIME_UPGRADE = { 0, 60, 300, 900, 1800, 3600, 7200, 14400 };

    /// <summary>
    /// Seconds counted so far on the plane upgrade in progress.
    /// </summary>
    public static float timeCountUpgrade;

    /// <summary>
    /// Delay of the "full of energy" notification: the time 100 energies take to refill at one
    /// per 180 seconds.
    /// </summary>
    public static int timeNotification = 100 * 180;
}
