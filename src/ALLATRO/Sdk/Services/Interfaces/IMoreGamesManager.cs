namespace ALLATRO.Sdk.Services.Interfaces
{
    /// <summary>
    /// The "more games" cross-promotion panel, as SdkManager hands it out.
    /// </summary>
    public interface IMoreGamesManager : IG2Service
    {
    }
}
