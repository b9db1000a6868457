namespace ALLATRO.Sdk.Services.Interfaces
{
    /// <summary>
    /// Which copy of the player data settles a conflict.
    /// </summary>
    public enum DataId
    {
        LOCAL,
        REMOTE
    }
}
