// Stand-in for the OneSignal push service's Unity SDK: the init builder chain with its handlers,
// log levels, the device's ids, tags and the notification types. No push service reaches this
// machine, so the host and the tests deliver a notification themselves (ReceiveNotification,
// OpenNotification); it reaches the registered handlers on the next frame, as the SDK's do.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

public class OneSignal
{
    public enum LOG_LEVEL { NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE }

    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public delegate void NotificationReceived(OSNotification notification);

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    /// <summary>The SDK keeps one init: a later StartInit continues it, so handlers already set stay.</summary>
    public class UnityBuilder
    {
        public string appID;
        public string googleProjectNumber;
        public NotificationReceived notificationReceivedDelegate;
        public NotificationOpened notificationOpenedDelegate;
        public OSInFocusDisplayOption inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;

        public UnityBuilder HandleNotificationReceived(NotificationReceived inNotificationReceivedDelegate)
        {
            notificationReceivedDelegate = inNotificationReceivedDelegate;
            return this;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            notificationOpenedDelegate = inNotificationOpenedDelegate;
            return this;
        }

        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display)
        {
            inFocusDisplayType = display;
            return this;
        }

        public void EndInit()
        {
            initialized = true;
            Debug.Log("OneSignal initialized: app " + appID);
            foreach (var callback in pendingIds) IdsAvailable(callback);
            pendingIds.Clear();
        }
    }

    private static readonly UnityBuilder builder = new UnityBuilder();
    private static readonly List<IdsAvailableCallback> pendingIds = new List<IdsAvailableCallback>();
    private static bool initialized;

    /// <summary>Tags sent for this device.</summary>
    public static readonly Dictionary<string, string> tags = new Dictionary<string, string>();

    public static LOG_LEVEL logLevel { get; private set; }
    public static LOG_LEVEL visualLogLevel { get; private set; }

    public static void SetLogLevel(LOG_LEVEL inLogLevel, LOG_LEVEL inVisualLevel)
    {
        logLevel = inLogLevel;
        visualLogLevel = inVisualLevel;
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        builder.appID = appID;
        builder.googleProjectNumber = googleProjectNumber;
        return builder;
    }

    /// <summary>The device's player id and push token, once the init has ended (on the next frame).</summary>
    public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
    {
        if (!initialized)
        {
            pendingIds.Add(inIdsAvailableDelegate);
            return;
        }
        var hash = MD5.HashData(Encoding.UTF8.GetBytes(builder.appID + ":" + SystemInfo.deviceUniqueIdentifier));
        EngineLoop.RunOnMainThread(() => inIdsAvailableDelegate(new Guid(hash).ToString(), "push-" + Convert.ToHexString(hash).ToLowerInvariant()));
    }

    public static void SendTag(string tagName, string tagValue)
    {
        tags[tagName] = tagValue;
    }

    /// <summary>Delivers a push (additional data as a JSON object) to the received handler.</summary>
    public static void ReceiveNotification(string message, string additionalData = null, bool isAppInFocus = true)
    {
        var notification = Notification(message, additionalData, isAppInFocus);
        Debug.Log("OneSignal: received \"" + message + "\" " + additionalData);
        EngineLoop.RunOnMainThread(() => builder.notificationReceivedDelegate?.Invoke(notification));
    }

    /// <summary>The user taps a push (additional data as a JSON object): the opened handler gets it.</summary>
    public static void OpenNotification(string message, string additionalData = null, bool isAppInFocus = false)
    {
        var result = new OSNotificationOpenedResult { notification = Notification(message, additionalData, isAppInFocus) };
        Debug.Log("OneSignal: opened \"" + message + "\" " + additionalData);
        EngineLoop.RunOnMainThread(() => builder.notificationOpenedDelegate?.Invoke(result));
    }

    private static OSNotification Notification(string message, string additionalData, bool isAppInFocus)
    {
        return new OSNotification
        {
            isAppInFocus = isAppInFocus,
            payload = new OSNotificationPayload
            {
                body = message,
                additionalData = string.IsNullOrEmpty(additionalData) ? null : JsonConvert.DeserializeObject<Dictionary<string, object>>(additionalData),
            },
        };
    }
}

public class OSNotification
{
    public bool isAppInFocus;
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public string body;
    public Dictionary<string, object> additionalData;
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}
