// Stand-in for the Vungle ad network's SDK: it records the app ids it was started with.
public static class Vungle
{
    /// <summary>The ids of the last init (Android, iOS, Windows), for a test to read; null before.</summary>
    public static string[] initIds { get; private set; }

    static Vungle()
    {
        // A new start of the app has not started the network yet.
        UnityEngine.EngineLoop.onReset += () => initIds = null;
    }

    public static void init(string appId, string iosAppId, string winAppId)
    {
        initIds = new[] { appId, iosAppId, winAppId };
    }
}
