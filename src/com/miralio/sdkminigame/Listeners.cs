namespace com.miralio.sdkminigame
{
    /// <summary>
    /// An ad was clicked, closed, shown or loaded.
    /// </summary>
    public delegate void OnAdsClickListener();

    /// <summary>
    /// An ad failed to load, with the reason.
    /// </summary>
    public delegate void OnAdsErrorListener(string message);

    /// <summary>
    /// The FAQ page was closed or loaded.
    /// </summary>
    public delegate void OnCareListener();

    /// <summary>
    /// The FAQ page failed to load, with the reason.
    /// </summary>
    public delegate void OnCareErrorListener(string message);
}
