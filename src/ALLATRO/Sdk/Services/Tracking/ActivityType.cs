namespace ALLATRO.Sdk.Services.Tracking
{
    /// <summary>
    /// Kinds of tracked activity. The tracking server receives each one as its int.
    /// </summary>
    public enum ActivityType
    {
        OTHER = 0,
        LOGIN_MIRALIO,
        FIRST_OPEN,
        INSTALLED,
        CLOSE_APP
    }
}
