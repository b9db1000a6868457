using System;

/// <summary>
/// Time from the device clock. Stored times are "Nist" times: milliseconds since 1 January 1970
/// (UTC) in a float, as PlayerPrefs keeps floats. A float of that size is exact to about two
/// minutes.
/// </summary>
public static class DateTimeUtil
{
    private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// The device's local time now.
    /// </summary>
    public static DateTime GetCurrentTime()
    {
        return DateTime.Now;
    }

    /// <summary>
    /// Now, in milliseconds since 1970.
    /// </summary>
    public static float GetNistTimeInMilliseconds()
    {
        return (float)(DateTime.UtcNow - epoch).TotalMilliseconds;
    }

    /// <summary>
    /// The local time of a stored Nist time. 0 (nothing stored) gives 1 January 1970.
    /// </summary>
    public static DateTime NistTimeToDatetime(float milliseconds)
    {
        return epoch.AddMilliseconds(milliseconds).ToLocalTime();
    }
}
