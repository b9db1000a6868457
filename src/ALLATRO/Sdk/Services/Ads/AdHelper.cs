using System;
using System.Collections.Generic;
using System.Globalization;
using ALLATRO.Sdk.Services.Manager;
using ALLATRO.Sdk.Utils;
using BestHTTP;
using Newtonsoft.Json;
using UnityEngine;

namespace ALLATRO.Sdk.Services.Ads {
	/// <summary>
	/// Shared by the ad managers: the device facts sent with ad requests, the rewards and image
	/// impressions kept in PlayerPrefs, opening a promoted game, and the view, click and close
	/// events posted to the studio API.
	/// </summary>
	public static class AdHelper {
		private const string RECEIVED_REWARD = "ALLATRO.Sdk.Services.Ads.received_reward";
		/// <summary>
		/// One impression list per bundle id: this prefix plus the bundle id.
		/// </summary>
		private const string AD_IMPRESSIONS = "ALLATRO.Sdk.Services.Ads.impressions_";
		private const string pathLogShow = "ads/log/show";
		private const string pathLogClick = "ads/log/click";
		private const string pathLogClose = "ads/log/close";

		/// <summary>
		/// 0 for Android (as sign-in's device_os), 1 for iOS.
		/// </summary>
		public static int GetOS() {
			return Application.platform == RuntimePlatform.IPhonePlayer ? 1 : 0;
		}

		/// <summary>
		/// 1 for portrait (the 720 x 1280 layout), 2 for landscape.
		/// </summary>
		public static int GetOrientation() {
			return Screen.width > Screen.height ? 2 : 1;
		}

		/// <summary>
		/// 2 for screens nearer 4:3 than 16:9 (the 960 layout), else 1.
		/// </summary>
		public static int GetScreenRatio() {
			float ratio = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
			return Mathf.Abs(ratio - 4f / 3f) < Mathf.Abs(ratio - 16f / 9f) ? 2 : 1;
		}

		/// <summary>
		/// The amount with thousands separators, e.g. 1500 gives "1,500".
		/// </summary>
		public static string CreateMoneyText(int money) {
			return money.ToString("N0", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Asks Android's package manager for the game's launch intent. Elsewhere, or when the Java
		/// side cannot be reached, the game counts as not installed.
		/// </summary>
		public static bool CheckInstall(string bundleId) {
			if (Application.platform != RuntimePlatform.Android) {
				return false;
			}

			try {
				using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
					AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
					AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
					return packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleId) != null;
				}
			} catch (Exception) {
				return false;
			}
		}

		public static void OpenGame(string bundleId, string storeUrl) {
			G2Logger.Log("Open " + bundleId + " in the store");
			Application.OpenURL(storeUrl);
		}

		public static bool IsReceivedReward(string bundleId) {
			return GetReceivedRewards().Contains(bundleId);
		}

		/// <summary>
		/// Saved at once, so a reward stays paid even if the app is killed in the store.
		/// </summary>
		public static void AddNewBundleReceivedReward(string bundleId) {
			List<string> received = GetReceivedRewards();
			if (!received.Contains(bundleId)) {
				received.Add(bundleId);
				PlayerPrefs.SetString(RECEIVED_REWARD, JsonConvert.SerializeObject(received));
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// Counts one more showing of that image of the bundle.
		/// </summary>
		public static void AddToListAdImpressions(string bundleId, string imgUrl) {
			string key = AD_IMPRESSIONS + bundleId;
			List<BlacklistData> impressions = JsonConvert.DeserializeObject<List<BlacklistData>>(PlayerPrefs.GetString(key, "[]")) ?? new List<BlacklistData>();
			int index = impressions.FindIndex(a => a.url == imgUrl);
			if (index < 0) {
				impressions.Add(new BlacklistData(imgUrl, 1));
			} else {
				// BlacklistData is a struct: change a copy, then write it back.
				BlacklistData data = impressions[index];
				data.impressions++;
				impressions[index] = data;
			}

			PlayerPrefs.SetString(key, JsonConvert.SerializeObject(impressions));
		}

		/// <summary>
		/// A view of one ad (getId), or of a whole list (groupId, as the more-games panel sends).
		/// </summary>
		public static void SendLogShowAd(string getId, string groupId = null) {
			SendLog(pathLogShow, "get_id", getId, "group_id", groupId);
		}

		/// <summary>
		/// reward is 1 when this click paid the bundle's reward, else 0.
		/// </summary>
		public static void SendLogClickAd(string getId, int reward = 0) {
			SendLog(pathLogClick, "get_id", getId, "reward", reward.ToString(CultureInfo.InvariantCulture));
		}

		public static void SendLogCloseAd(string groupId) {
			SendLog(pathLogClose, "group_id", groupId);
		}

		private static List<string> GetReceivedRewards() {
			return JsonConvert.DeserializeObject<List<string>>(PlayerPrefs.GetString(RECEIVED_REWARD, "[]")) ?? new List<string>();
		}

		/// <summary>
		/// Posts the name/value pairs as a form; a null value is left out.
		/// </summary>
		private static void SendLog(string path, params string[] fields) {
			try {
				HTTPRequest request;
				if (SdkManager.Instance.PrepareRequest(path, HTTPMethods.Post, OnLogSent, out request)) {
					for (int i = 0; i + 1 < fields.Length; i += 2) {
						if (fields[i + 1] != null) {
							request.AddField(fields[i], fields[i + 1]);
						}
					}

					request.Send();
				} else {
					G2Logger.Log("400 Sdk manager is not initialized");
				}
			} catch (Exception e) {
				G2Logger.Log("Exception " + e);
			}
		}

		private static void OnLogSent(HTTPRequest req, HTTPResponse resp) {
			if (resp == null) {
				G2Logger.Log("Ad log " + req.Uri.AbsolutePath + ": no answer");
			} else {
				G2Logger.Log("Ad log " + req.Uri.AbsolutePath + ": " + resp.StatusCode + " " + resp.DataAsText);
			}
		}
	}
}
