/*
 * Runs a bubble ad group: it loads a list of ads from the server or from a copy kept in
 * PlayerPrefs for up to 15 minutes, drops titles already installed, binds what remains to the
 * fixed set of bubble items and reports to the listener callbacks. LoadBubbleAd reads the cache or
 * starts GetAd, whose callback saves the raw reply and hands it to TakeAdData, the one place that
 * sets cacheBubbleAd. ShowBubbleAd shows the group, ShowAd and ClickAd look ads up by bundle id,
 * and CloseAd or ClickAd end a session by clearing the shown ids. isAdLoading keeps a second
 * request from starting while one is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BestHTTP;
using ALLATRO.Sdk.Services.Interfaces;
using UnityEngine;
using ALLATRO.Sdk.Services.Manager;
using ALLATRO.Sdk.Utils;
using Newtonsoft.Json;
using UnityEngine.UI;

namespace ALLATRO.Sdk.Services.Ads {
	public class BubbleAdManager : MonoBehaviour, IBubbleAdManager {
		public GameObject bubbleGroup;
		public GameObject panelAd;
		public Image imagePanelAd;
		public Transform startPosition;
		public ImageLoader imageLoader;
		/// <summary>
		/// One item per bubble slot; TakeAdData keeps at most this many ads, so this count caps how
		/// many bubbles can show.
		/// </summary>
		public List<BubbleAdItem> listAdItem = new List<BubbleAdItem>();

		private const string pathGetBubbleAd = "ads/bubble";
		/// <summary>
		/// Last list accepted by TakeAdData; stays null until a non-empty list arrives, and
		/// ShowBubbleAd checks it before showing.
		/// </summary>
		private BubbleAdResponse cacheBubbleAd;
		private bool isAdLoading;

		/// <summary>
		/// GetIds already logged as shown in the current session; while it is empty the dim panel
		/// has not been faded in yet, and ResetAd empties it.
		/// </summary>
		private List<string> listGetIdShowed = new List<string>();

		private const string BUBBLE_CACHE_TIME = "ALLATRO.Sdk.Services.Ads.BubbleAd_cache_time";
		private const string BUBBLE_CACHE = "ALLATRO.Sdk.Services.Ads.BubbleAd_cache";
		private const int BUBBLE_CACHE_TIMEOUT = 15; // minutes
		private const float PANEL_AD_ALPHA = 0.35f;

		public Action onLoaded {
			get;
			set;
		}

		public Action<int, string> onFailedToLoad {
			get;
			set;
		}

		public Action onOpening {
			get;
			set;
		}

		public Action onClosed {
			get;
			set;
		}

		public Action onLeavingApplication {
			get;
			set;
		}

		void Awake() {
			SdkManager.Instance.RegisterService(ServiceType.BUBBLE_ADVERTISEMENT, this);
		}

		void OnDestroy() {
			SdkManager.Instance.UnregisterService(ServiceType.BUBBLE_ADVERTISEMENT, this);
		}

		/// <summary>
		/// Replaces all five callbacks at once; any may be null, since each is checked before it is
		/// invoked.
		/// </summary>
		public void RegisterListener(Action onLoaded, Action<int, string> onFailedToLoad, Action onOpened, Action onClosed, Action onLeavingApplication) {
			this.onLoaded = onLoaded;
			this.onFailedToLoad = onFailedToLoad;
			onOpening = onOpened;
			this.onClosed = onClosed;
			this.onLeavingApplication = onLeavingApplication;
		}

		/// <summary>
		/// Returns true only when the dim panel was up and has now been closed, so the caller can
		/// treat the back press as used; exceptions are logged and give false.
		/// </summary>
		public bool OnBack() {
			try {
				if (panelAd.activeSelf) {
					CloseAd();
					return true;
				}
			} catch (Exception e) {
				G2Logger.Log("Exception " + e);
			}

			return false;
		}

		public bool IsBubbleAdShowing() {
			return panelAd.activeSelf;
		}

		public bool IsBubbleAdLoading() {
			return isAdLoading;
		}

		/// <summary>
		/// Does nothing while a request is pending; otherwise uses a cache younger than 15 minutes
		/// unless isGetNew asks for a fresh request.
		/// </summary>
		public void LoadBubbleAd(bool isGetNew = false) {
			if (isAdLoading) {
				return;
			}

			if (!isGetNew && GetDataFromCache()) {
				return;
			}

			GetAd();
		}

		public void ShowAd(string bundleId) {
			// The first view of a session starts the fade-in; later views only log.
			if (listGetIdShowed.Count == 0) {
				StartCoroutine(EnablePanelAd());
			}

			BubbleAdData adData = cacheBubbleAd.ListAdData.First(a => a.BundleId == bundleId);
			// Each GetId is logged once per session, however often its bubble is shown.
			if (!listGetIdShowed.Contains(adData.GetId)) {
				listGetIdShowed.Add(adData.GetId);
				AdHelper.SendLogShowAd(adData.GetId);
			}
		}

		IEnumerator EnablePanelAd() {
			panelAd.SetActive(true);
			// Raises alpha by 0.01 per step from its current value; starting from 0 that is about
			// 35 steps to reach 0.35, each waiting at least 0.005 s.
			while (imagePanelAd.color.a < PANEL_AD_ALPHA) {
				imagePanelAd.color = new Color(0, 0, 0, imagePanelAd.color.a + 0.01f);
				yield return new WaitForSeconds(0.005f);
			}
		}

		public bool ShowBubbleAd() {
			try {
				// A visible group, a pending request or no data all fail with code 0 and ask for a
				// load, which itself returns early if a request is already pending.
				if (bubbleGroup.activeSelf || isAdLoading || cacheBubbleAd == null) {
					if (onFailedToLoad != null) {
						onFailedToLoad(0, "isAdsShowing OR isAdsLoading");
					}

					LoadBubbleAd();
					return false;
				}

				// Walking backwards keeps the indexes valid while removing; titles installed since
				// loading are dropped before showing, and the bubbles are then set again so none
				// keeps a dropped title.
				int count = cacheBubbleAd.ListAdData.Count;
				for (int i = cacheBubbleAd.ListAdData.Count - 1; i >= 0; i--) {
					if (AdHelper.CheckInstall(cacheBubbleAd.ListAdData[i].BundleId)) {
						cacheBubbleAd.ListAdData.Remove(cacheBubbleAd.ListAdData[i]);	
					}
				}
				if (cacheBubbleAd.ListAdData.Count < count) {
					TakeAdData(cacheBubbleAd);
				}

				// Every cached title may have been installed since loading, leaving nothing to
				// show.
				if (cacheBubbleAd.ListAdData.Count == 0) {
					return false;
				}

				bubbleGroup.SetActive(true);
				if (onOpening != null) {
					onOpening();
				}

				return true;
			} catch (Exception e) {
				G2Logger.Log("Exception " + e);
			}

			return false;
		}

		/// <summary>
		/// Hides only the bubbles; the dim panel and the shown-id list stay as they are.
		/// </summary>
		public bool HideBubbleAd() {
			bubbleGroup.SetActive(false);
			return true;
		}

		/// <summary>
		/// Ends the session at once: unlike CloseAd there is no fade-out and onClosed is not
		/// called; the panel is hidden, items are reset and the game or store is opened.
		/// </summary>
		public void ClickAd(string bundleId) {
			BubbleAdData adData = cacheBubbleAd.ListAdData.First(a => a.BundleId == bundleId);
			AdHelper.SendLogClickAd(adData.GetId);
			if (onLeavingApplication != null) {
				onLeavingApplication();
			}

			ResetAd();
			panelAd.SetActive(false);
			for (int i = 0; i < listAdItem.Count; i++) {
				listAdItem[i].ResetAd();
			}

			AdHelper.OpenGame(adData.BundleId, adData.StoreUrl);
		}

		public void CloseAd() {
			if (onClosed != null) {
				onClosed();
			}

			for (int i = 0; i < listAdItem.Count; i++) {
				listAdItem[i].Break();
			}

			StopAllCoroutines();
			StartCoroutine(DisablePanelAd());
			// The close is logged per group, not per ad.
			AdHelper.SendLogCloseAd(cacheBubbleAd.GroupId);
			// Clearing the shown ids makes the next ShowAd fade the panel in again and log each
			// view anew.
			ResetAd();
		}

		IEnumerator DisablePanelAd() {
			// Fades out from whatever alpha the fade-in reached; CloseAd stops a fade-in still
			// running first.
			while (imagePanelAd.color.a > 0) {
				imagePanelAd.color = new Color(0, 0, 0, imagePanelAd.color.a - 0.01f);
				yield return new WaitForSeconds(0.005f);
			}

			panelAd.SetActive(false);
		}

		/// <summary>
		/// 得到了本地缓存数据
		/// </summary>
		private bool GetDataFromCache() {
			// Both keys must hold a value; a missing key gives null and the cache counts as
			// absent.
			string bubbleLastTime = PlayerPrefs.GetString(BUBBLE_CACHE_TIME, null);
			string bubbleCache = PlayerPrefs.GetString(BUBBLE_CACHE, null);
			if (!string.IsNullOrEmpty(bubbleLastTime) && !string.IsNullOrEmpty(bubbleCache)) {
				// Written in the round-trip form "o" and read in it, whatever the culture; a time
				// that does not read stays DateTime.MinValue, so the cache counts as expired.
				DateTime lastTime;
				DateTime.TryParseExact(bubbleLastTime, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out lastTime);
				// Fresh while saved time plus 15 minutes is later than now: saved at 10:00 UTC, it
				// serves at 10:14, but at 10:15 Compare gives 0 and the cache is not used.
				int valid = DateTime.Compare(lastTime.AddMinutes(BUBBLE_CACHE_TIMEOUT), DateTime.UtcNow);
				if (valid > 0) {
					ServerResponse<BubbleAdResponse> serverResponse = JsonConvert.DeserializeObject<ServerResponse<BubbleAdResponse>>(bubbleCache);
					// An empty or unreadable list counts as a miss, so callers go on to the
					// network or to a failure report.
					if (serverResponse != null && serverResponse.data != null && serverResponse.data.ListAdData != null && serverResponse.data.ListAdData.Count > 0) {
						TakeAdData(serverResponse.data);
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// isAdLoading is cleared here as well, so a close or click also lets a new load start.
		/// </summary>
		void ResetAd() {
			isAdLoading = false;
			listGetIdShowed.Clear();
		}

		/// <summary>
		/// Keeps the reply's order: installed titles are removed, then the tail is cut to the
		/// number of items, so 5 ads with 3 items keep the first 3. Items with an ad are bound to
		/// it and given startPosition; the rest are hidden. A null or empty list returns without
		/// touching cacheBubbleAd or calling onLoaded.
		/// </summary>
		private void TakeAdData(BubbleAdResponse bubbleAdResponse) {
			if (bubbleAdResponse == null || bubbleAdResponse.ListAdData == null || bubbleAdResponse.ListAdData.Count == 0) {
				return;
			}

			for (int i = bubbleAdResponse.ListAdData.Count - 1; i >= 0; i--) {
				if (AdHelper.CheckInstall(bubbleAdResponse.ListAdData[i].BundleId)) {
					bubbleAdResponse.ListAdData.Remove(bubbleAdResponse.ListAdData[i]);	
				}
			}

			while (bubbleAdResponse.ListAdData.Count > listAdItem.Count) {
				bubbleAdResponse.ListAdData.RemoveAt(bubbleAdResponse.ListAdData.Count - 1);
			}

			cacheBubbleAd = bubbleAdResponse;

			for (int i = 0; i < listAdItem.Count; i++) {
				if (i < cacheBubbleAd.ListAdData.Count) {
					BubbleAdData bubbleAdData = cacheBubbleAd.ListAdData[i];
					listAdItem[i].Init(bubbleAdData, this, startPosition.localPosition);
					listAdItem[i].gameObject.SetActive(true);
				} else {
					listAdItem[i].gameObject.SetActive(false);
				}
			}

			// onLoaded fires on every successful bind, including the rebind done by ShowBubbleAd.
			if (onLoaded != null) {
				onLoaded();
			}
		}

		private void GetAd() {
			try {
				var urlParams = new System.Text.StringBuilder();
				urlParams.Append(pathGetBubbleAd);
				urlParams.Append("?os=" + AdHelper.GetOS());

				// Set before the request is prepared so LoadBubbleAd ignores repeat calls; each
				// failure path here clears it again, and the callback clears it on every reply.
				isAdLoading = true;
				HTTPRequest request = null;
				if(SdkManager.Instance.PrepareRequest(urlParams.ToString(), HTTPMethods.Get, GetAdCallback, out request)) {
					G2Logger.Log(request.Uri + "");
					request.Send();
				} else {
					isAdLoading = false;
					G2Logger.Log("400 Sdk manager is not initialized");
					if (onFailedToLoad != null) {
						onFailedToLoad(400, "Sdk manager is not initialized");
					}
				}
			} catch (Exception e) {
				isAdLoading = false;
				G2Logger.Log("Exception " + e);
				if (onFailedToLoad != null) {
					onFailedToLoad(400, "Sdk manager is not initialized");
				}
			}
		}

		/// <summary>
		/// A missing reply, an empty body or an HTTP failure fall back to the cache if it is still
		/// fresh and report failure only when it is not; a server code above 0 is reported without
		/// touching the cache.
		/// </summary>
		private void GetAdCallback(HTTPRequest req, HTTPResponse resp) {
			isAdLoading = false;
			if (resp == null) {
				G2Logger.Log("408 Request Time-out: Network connection problems");

				if (!GetDataFromCache()) {
					if (onFailedToLoad != null) {
						onFailedToLoad(408, "Request Time-out: Network connection problems");
					}
				}
			} else if (resp.IsSuccess) {
				if (string.IsNullOrEmpty(resp.DataAsText)) {
					if (!GetDataFromCache()) {
						if (onFailedToLoad != null) {
							G2Logger.Log("DataAsText null or empty");
							onFailedToLoad(408, "Request Time-out: Network connection problems");
						}	
					}
				} else {
					G2Logger.Log(resp.DataAsText + "");
					try {
						var serverResponse = JsonConvert.DeserializeObject<ServerResponse<BubbleAdResponse>>(resp.DataAsText);
						if (serverResponse.code > 0) { // error
							if (onFailedToLoad != null) {
								onFailedToLoad(serverResponse.code, "error = " + serverResponse.code);
							}
						} else {
							// The raw text is saved before filtering, so installed titles are
							// dropped again each time the cache is read; the time uses the
							// round-trip form that GetDataFromCache reads back.
							PlayerPrefs.SetString(BUBBLE_CACHE_TIME, DateTime.UtcNow.ToString("o"));
							PlayerPrefs.SetString(BUBBLE_CACHE, resp.DataAsText);
							TakeAdData(serverResponse.data);
						}
					} catch (Exception e) {
						G2Logger.Log("Exception " + e);
						if (onFailedToLoad != null) {
							// Failures in parsing or binding report the HTTP status of the
							// otherwise successful reply.
							onFailedToLoad(resp.StatusCode, "Exception " + e);
						}
					}
				}
			} else { // Something went wrong
				G2Logger.Log("Fail " + resp.StatusCode + " - " + resp.Message + " " + resp.DataAsText);
				// use last cache
				if (!GetDataFromCache()) {
					if (onFailedToLoad != null) {
						onFailedToLoad(resp.StatusCode, resp.Message);
					}
				}
			}
		}
	}
}
