namespace ALLATRO.Sdk.Services.Interfaces
{
    /// <summary>
    /// The slots of SdkManager's service registry.
    /// </summary>
    public enum ServiceType
    {
        AUTHENTICATION,
        PLAYER_DATA,
        TRACKING,
        BUBBLE_ADVERTISEMENT,
        MORE_GAME,
        ADVERTISEMENT
    }
}
