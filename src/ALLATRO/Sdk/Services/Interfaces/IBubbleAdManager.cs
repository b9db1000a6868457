namespace ALLATRO.Sdk.Services.Interfaces
{
    /// <summary>
    /// Bubble cross-promotion ads, as SdkManager hands them out.
    /// </summary>
    public interface IBubbleAdManager : IG2Service
    {
    }
}
