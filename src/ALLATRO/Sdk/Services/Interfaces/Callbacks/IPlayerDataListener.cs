namespace ALLATRO.Sdk.Services.Interfaces.Callbacks
{
    /// <summary>
    /// Marks a listener of player-data results: PlayerDataManager.RegisterListener takes its
    /// load, save and conflict callbacks.
    /// </summary>
    public interface IPlayerDataListener
    {
    }
}
