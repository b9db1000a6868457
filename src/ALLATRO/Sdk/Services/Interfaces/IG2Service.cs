namespace ALLATRO.Sdk.Services.Interfaces
{
    /// <summary>
    /// Marks a service that registers itself with SdkManager.
    /// </summary>
    public interface IG2Service
    {
    }
}
