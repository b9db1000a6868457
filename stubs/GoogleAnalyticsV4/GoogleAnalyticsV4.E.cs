// Stand-in for the Google Analytics v4 plugin (an analytics service): the members that the
// mini-game SDK calls. Each hit is written to the log; nothing is sent.
using UnityEngine;

public partial class GoogleAnalyticsV4 : MonoBehaviour
{
    private static GoogleAnalyticsV4 instance;

    /// <summary>The instance in the scene, or null when there is none.</summary>
    public static GoogleAnalyticsV4 getInstance() => instance;

    void Awake() => instance = this;

    public void LogScreen(string title) => Debug.Log("GA screen " + title);

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) =>
        Debug.Log("GA event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
}
