// Stand-in for the Google Analytics (v4) Unity plugin, an analytics service: the scene's tracker
// object, its sessions, events and screen views. Nothing is sent; each hit is logged and kept.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    private static GoogleAnalyticsV4 instance;

    /// <summary>The hits sent through this tracker, in order ("event category/action/label/value", ...).</summary>
    public readonly List<string> hits = new List<string>();

    /// <summary>The scene's tracker; null when the scene has none.</summary>
    public static GoogleAnalyticsV4 getInstance()
    {
        return instance;
    }

    private void Awake()
    {
        instance = this;
    }

    public void StartSession()
    {
        Hit("session start");
    }

    public void StopSession()
    {
        Hit("session stop");
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Hit("event " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
    }

    public void LogScreen(string title)
    {
        Hit("screen " + title);
    }

    private void Hit(string hit)
    {
        hits.Add(hit);
        Debug.Log("GoogleAnalyticsV4: " + hit);
    }
}
