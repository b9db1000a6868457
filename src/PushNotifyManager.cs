/*
 * Sets up OneSignal push notifications in Start and routes each received or opened notification
 * through one handler. That handler fires static delegates and passes each additionalData entry to
 * the listener registered under the same key. The delegates and the listener dictionary are
 * static, so they are shared by all instances.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PushNotifyManager : MonoBehaviour
{
	public static Dictionary<string, Action<object>> listReceiverCallback = new Dictionary<string, Action<object>>();
	public static System.Action openGameByNotify {get;set;}
	public static System.Action<object> broadcastMgsCustom {get;set;}
	public static System.Action broadcastMgs {get;set;}

	public string OneSignalAppId;
	public string googleProjectNumber;
	public bool isTest;

	void Start()
	{
		OneSignal.SetLogLevel (OneSignal.LOG_LEVEL.NONE, OneSignal.LOG_LEVEL.NONE);
		// Setting InFocusDisplaying to Notification shows notifications even while the game is in
		// the foreground.
		OneSignal.StartInit (OneSignalAppId.Trim(), googleProjectNumber.Trim())
				.HandleNotificationReceived (HandleNotificationReceived)
				.HandleNotificationOpened (HandleNotificationOpened)
				.InFocusDisplaying(OneSignal.OSInFocusDisplayOption.Notification)
				.EndInit ();

		if (isTest)
			OneSignal.SendTag ("Test ", "Test Push");
	}

	private static void HandleNotificationReceived(OSNotification notification)
	{
		HandleNotification(notification.payload.body, notification.payload.additionalData, notification.isAppInFocus);
	}

	public static void HandleNotificationOpened(OSNotificationOpenedResult result)
	{
		HandleNotification(result.notification.payload.body, result.notification.payload.additionalData, result.notification.isAppInFocus);
	}

	private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isAppInFocus)
	{
		// openGameByNotify fires only when the app was not in focus, which means the user came in
		// through the notification.
		if (!isAppInFocus && openGameByNotify != null)
			openGameByNotify();
		// Boardcast a message
		if(broadcastMgs != null)
			broadcastMgs ();

		if (additionalData != null)
		{
			// The "all" entry goes to broadcastMgsCustom and also to any listener registered under
			// "all".
			if(broadcastMgsCustom != null && additionalData.ContainsKey("all"))
				broadcastMgsCustom(additionalData["all"]);

			foreach(KeyValuePair<string, object> k in additionalData)
			{
				if(listReceiverCallback.ContainsKey(k.Key))
				{
					listReceiverCallback[k.Key](k.Value);
				}
			}
		}
	}

	/// <summary>
	/// Dictionary.Add throws ArgumentException if name is already registered, so remove a listener
	/// before registering it again.
	/// </summary>
	public static void AddListenerNotify(string name, Action<object> cb)
	{
		listReceiverCallback.Add (name, cb);
	}

	/// <summary>
	/// Removing a name that is not registered does nothing.
	/// </summary>
	public static void RemoveListenerNotify(string name)
	{
		listReceiverCallback.Remove (name);
	}

}
