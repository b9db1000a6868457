namespace ALLATRO.Sdk.Services.Tracking
{
    /// <summary>
    /// Platform of the device, sent as its int.
    /// </summary>
    public enum DeviceType
    {
        ANDROID,
        IOS
    }
}
