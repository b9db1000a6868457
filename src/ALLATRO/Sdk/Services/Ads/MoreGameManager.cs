/*
 * Loads a list of more-games entries from a server or from a cache in PlayerPrefs, fills a fixed
 * set of MoreGameItem slots, and slides the panel in and out. Unless new data is asked for,
 * LoadMoreGames reads the cache first. Otherwise GetAd sends a GET, and GetAdCallback stores the
 * raw reply and passes it to TakeAdData, which trims the list to the slots and fires onLoaded.
 * ShowMoreGames needs cacheMoreGame to be filled that way. It sets a start point and a shown
 * point, and Update moves moreGameTransform between them; CloseAd and ClickAd reverse the move.
 */
using ALLATRO.Sdk.Services.Interfaces;
using ALLATRO.Sdk.Services.Manager;
using ALLATRO.Sdk.Utils;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace ALLATRO.Sdk.Services.Ads {
    public class MoreGameManager : MonoBehaviour, IMoreGamesManager 
    {
        [SerializeField]
        public List<MoreGameItem> listAdItem = new List<MoreGameItem>();
        public GameObject panelAd;
        public Image scrollBarHandleImage;
        public Sprite spriteCoin;
        public RectTransform moreGameTransform;
        public ImageLoader imageLoader;
        private const string pathGetMoreGame = "ads/moregames";
        /// <summary>
        /// The last list accepted by TakeAdData; ShowMoreGames, ClickAd and CloseAd read it, and it
        /// stays null until a load succeeds.
        /// </summary>
        private MoreGameResponse cacheMoreGame;
        private bool isAdLoading;
        private bool isAdShowing;
        /// <summary>
        /// Offset and limit of the last server request, reused when ShowMoreGames has to trigger a
        /// reload.
        /// </summary>
        private int lastOffset;
        private int lastLimit;
        /// <summary>
        /// firstPoint is the hidden position the panel starts and ends at, and secondPoint the
        /// position where it is shown; both are set by ShowMoreGames.
        /// </summary>
        private Vector3 firstPoint;
        private Vector3 secondPoint;
        private RectTransform panelRectTransform;
        /// <summary>
        /// Time the current move began and the distance it covers; Update divides elapsed
        /// milliseconds by this distance to get the Lerp fraction.
        /// </summary>
        private DateTime startTime;
        private float journeyLength;
        /// <summary>
        /// PlayerPrefs keys. The cache time is stored as DateTime.UtcNow in the round-trip form "o"
        /// and read back in that form, whatever the device's culture.
        /// </summary>
        private const string MOREGAME_CACHE_TIME = "ALLATRO.Sdk.Services.Ads.MoreGames_cache_time";
        private const string MOREGAME_CACHE = "ALLATRO.Sdk.Services.Ads.MoreGames_cache";
        /// <summary>
        /// Minutes a cached reply stays usable after it was stored.
        /// </summary>
        private const int MOREGAME_CACHE_TIMEOUT = 15;
        private float scrollBarShowTimeMax = 0.3f;
        /// <summary>
        /// Seconds left in the scroll bar handle's fade; it starts at the full 0.3 and counts down
        /// to zero.
        /// </summary>
        private float scrollBarShowTime = 0.3f;
        /// <summary>
        /// True while moving toward secondPoint and false while moving back toward firstPoint.
        /// </summary>
        private bool isAnimationMoveUp = true;

        public Action onLoaded{ get; set; }
        public Action<int, string>onFailedToLoad{ get; set; }
        public Action onOpening{ get; set; }
        public Action onClosed{ get; set; }
        public Action onLeavingApplication{ get; set; }
        public Action<int> onGetReward{ get; set; }

        /// <summary>
        /// Registers with SdkManager as the MORE_GAME service, and OnDestroy unregisters it, so the
        /// service exists only while this object is alive.
        /// </summary>
        void Awake() {
            panelRectTransform = panelAd.GetComponent<RectTransform>();
            SdkManager.Instance.RegisterService(ServiceType.MORE_GAME, this);
        }

        void OnDestroy() {
            SdkManager.Instance.UnregisterService(ServiceType.MORE_GAME, this);
        }

        void Update() {
            if (isAdShowing) {

                // Fades the handle out over scrollBarShowTimeMax. Halfway through the fade its
                // colour is white times 0.5; at zero it is fully transparent, since Color.white
                // times 0 is clear.
                if (scrollBarShowTime > 0) {
                    scrollBarShowTime -= Time.deltaTime;
                    if (scrollBarShowTime < 0) {
                        scrollBarShowTime = 0;
                    }
                    scrollBarHandleImage.color = Color.white * scrollBarShowTime / scrollBarShowTimeMax;
                }

                if (isAnimationMoveUp) {
                    // Each frame Lerps from the current position, not the start, so the panel
                    // eases in. The fraction grows with elapsed milliseconds over journeyLength:
                    // with a distance of 879, after 88 ms it covers 10% of the remaining gap. The
                    // move stops within 5 units of the target.
                    if (Math.Abs(moreGameTransform.localPosition.y - secondPoint.y) > 5) {
                        
                        scrollBarHandleImage.color = Color.clear;
                        var totalMiliseconds = (DateTime.Now - startTime).TotalMilliseconds;
                        double fracJourney = totalMiliseconds / journeyLength;

                        moreGameTransform.localPosition = Vector3.Lerp(moreGameTransform.localPosition, secondPoint, (float)fracJourney);
                    }
                }
            }
            // The outward move runs whenever the panel is still active. CloseAd and ClickAd have
            // already cleared isAdShowing by then, so this block does not depend on it.
            if (panelAd.activeSelf && !isAnimationMoveUp) {
                if (Math.Abs(moreGameTransform.localPosition.y - firstPoint.y) > 5) {
                    scrollBarHandleImage.color = Color.clear;
                    var totalMiliseconds = (DateTime.Now - startTime).TotalMilliseconds;
                    double fracJourney = totalMiliseconds / journeyLength;

                    moreGameTransform.localPosition = Vector3.Lerp(moreGameTransform.localPosition, firstPoint, (float)fracJourney);
                }
            }
        }

        /// <summary>
        /// Replaces all six callbacks at once; passing null is allowed, because every call site
        /// checks for null.
        /// </summary>
        public void RegisterListener(Action onLoaded, Action<int, string> onFailedToLoad, Action onOpened, Action onClosed, Action onLeavingApplication, Action<int> onGetReward) {
            this.onLoaded = onLoaded;
            this.onFailedToLoad = onFailedToLoad;
            this.onOpening = onOpened;
            this.onClosed = onClosed;
            this.onLeavingApplication = onLeavingApplication;
            this.onGetReward = onGetReward;
        }

        /// <summary>
        /// Returns true only when a showing panel was closed, which tells the caller the back
        /// action was used up.
        /// </summary>
        public bool OnBack() {
            try {
                if (isAdShowing) {
                    CloseAd();
                    return true;
                }
            }
            catch (Exception ex) {
                G2Logger.Log("Exception " + ex);
            }
            return false;
        }

        /// <summary>
        /// Shows the handle fully white on each scroll; Update then fades it out again.
        /// </summary>
        public void OnScrollBarValueChange() {
            scrollBarShowTime = scrollBarShowTimeMax;
            scrollBarHandleImage.color = Color.white;
        }

        public bool IsMoreGamesShowing() {
            return isAdShowing;
        }

        public bool IsMoreGamesLoading() {
            return isAdLoading;
        }

        /// <summary>
        /// Returns at once while a request is running. Unless isGetNew is set, a valid cache is
        /// used and no request is sent. A limit above the slot count is cut to the slot count, and
        /// a limit of 0 sends no limit.
        /// </summary>
        public void LoadMoreGames(int offset = 0, int limit = 0, bool isGetNew = false) {
            if (isAdLoading) {
                return;
            }

            if (!isGetNew) {
                //get from cache
                if (GetDataFromCache()) {
                    return;
                }
            }

            try {
                if (limit > listAdItem.Count) {
                    limit = listAdItem.Count;
                }
                lastOffset = offset;
                lastLimit = limit;
                GetAd(offset, limit);
            }
            catch (Exception ex) {
                G2Logger.Log("Exception " + ex);
            }
        }

        public bool ShowMoreGames() {
            try {
                // A show while busy or before any data has loaded reports a failure and starts a
                // reload with the last offset and limit, so a later call can succeed.
                if (isAdShowing || isAdLoading || cacheMoreGame == null) {
                    if (onFailedToLoad != null) {
                        onFailedToLoad(0, "isAdsShowing OR isAdsLoading");
                    }
                    LoadMoreGames(lastOffset, lastLimit);
                    return false;
                }
                if (cacheMoreGame == null) {
                    if (onFailedToLoad != null) {
                        onFailedToLoad(0, "Ad not loaded");
                    }
                    return false;
                }

                // An empty list returns false without calling onFailedToLoad.
                if (cacheMoreGame.ListAdData.Count == 0) {
                    return false;
                }
                isAdShowing = true;
                panelAd.SetActive(true);
                // Only the first min(slots, entries) items get SetButton, matching the items that
                // TakeAdData activated.
                for (int i = 0; i < listAdItem.Count; i++) {
                    if (i < cacheMoreGame.ListAdData.Count) {
                        listAdItem[i].SetButton();
                    } else {
                        break;
                    }
                }

                if (onOpening != null) {
                    onOpening();
                }

                AdHelper.SendLogShowAd(null, cacheMoreGame.GroupId);
                float ratioHeight = 0;
                // Screen.height / 2 / ratioHeight is half the screen height in reference units:
                // about 640 when AdHelper.GetOrientation() returns 1. In the other branch it is
                // about 360, or about 480 when AdHelper.GetScreenRatio() returns 2. For example,
                // with orientation 1 and 3 entries, secondPoint.y is 869 - 640 = 229, and the
                // height grows with the entry count.
                if (AdHelper.GetOrientation() == 1) {
                    ratioHeight = (float)Screen.height / 1280;

                    if (cacheMoreGame.ListAdData.Count == 1) {
                        secondPoint = Vector3.up * (409 - Screen.height / 2 / ratioHeight);
                    } else if (cacheMoreGame.ListAdData.Count == 2) {
                        secondPoint = Vector3.up * (639 - Screen.height / 2 / ratioHeight);
                    } else if (cacheMoreGame.ListAdData.Count == 3) {
                        secondPoint = Vector3.up * (869 - Screen.height / 2 / ratioHeight);
                    } else if (cacheMoreGame.ListAdData.Count == 4) {
                        secondPoint = Vector3.up * (1099 - Screen.height / 2 / ratioHeight);
                    } else {
                        secondPoint = Vector3.up * (1223.4f - Screen.height / 2 / ratioHeight);
                    }

                } else {
                    ratioHeight = (float)Screen.height / 720;
                    if (AdHelper.GetScreenRatio() == 2) {
                        ratioHeight = (float)Screen.height / 960;
                    }

                    if (cacheMoreGame.ListAdData.Count == 1) {
                        secondPoint = Vector3.up * (299 - Screen.height / 2 / ratioHeight);
                    } else if (cacheMoreGame.ListAdData.Count == 2) {
                        secondPoint = Vector3.up * (449 - Screen.height / 2 / ratioHeight);
                    } else if (cacheMoreGame.ListAdData.Count == 3) {
                        secondPoint = Vector3.up * (599 - Screen.height / 2 / ratioHeight);
                    } else {
                        secondPoint = Vector3.up * (689 - Screen.height / 2 / ratioHeight);
                    }
                }
                // Starts 10 units below the lower half-height. In the example above that is -650,
                // so journeyLength is 879.
                firstPoint = Vector3.up * (-1 * Screen.height / 2 / ratioHeight - 10);

                moreGameTransform.localPosition = firstPoint;

                startTime = DateTime.Now;
                journeyLength = Vector3.Distance(firstPoint, secondPoint);

                isAnimationMoveUp = true;

                return true;
            }
            catch (Exception ex) {
                G2Logger.Log("Exception " + ex);
            }
            return false;
        }

        public bool HideMoreGames() {
            if (isAdShowing) {
                CloseAd();
            }
            return true;
        }

        /// <summary>
        /// First throws when no entry has this id. A bundle not yet rewarded logs 1, is recorded as
        /// rewarded and fires onGetReward; a repeat click logs 0 and fires no reward at all. The
        /// state is reset before the store opens, and the panel then slides out.
        /// </summary>
        public void ClickAd(string adGetId) {

            MoreGameData moreGameData = cacheMoreGame.ListAdData.First(a => a.GetId == adGetId);
            if (!AdHelper.IsReceivedReward(moreGameData.BundleId)) {
                AdHelper.SendLogClickAd(adGetId, 1);
                AdHelper.AddNewBundleReceivedReward(moreGameData.BundleId);
                if (onLeavingApplication != null) {

                    onLeavingApplication();
                }
                if (onGetReward != null) {
                    onGetReward(moreGameData.Reward);
                }
            } else {
                AdHelper.SendLogClickAd(adGetId, 0);

                if (onLeavingApplication != null) {

                    onLeavingApplication();
                }
            }

            ResetAd();
            AdHelper.OpenGame(moreGameData.BundleId, moreGameData.StoreUrl);

            startTime = DateTime.Now;
            journeyLength = Vector3.Distance(secondPoint, firstPoint);

            isAnimationMoveUp = false;
            StartCoroutine(HidePanelAd());
        }


        /// <summary>
        /// HidePanelAd is started before ResetAd runs, but it waits 0.2 s, so by the time it
        /// checks, isAdShowing is already false. ResetAd also clears isAdLoading.
        /// </summary>
        public void CloseAd() {
            if (onClosed != null) {
                onClosed();
            }
            AdHelper.SendLogCloseAd(cacheMoreGame.GroupId);

            startTime = DateTime.Now;
            journeyLength = Vector3.Distance(secondPoint, firstPoint);

            isAnimationMoveUp = false;
            StartCoroutine(HidePanelAd());
            ResetAd();
        }

        IEnumerator HidePanelAd() {
            yield return new WaitForSeconds(0.2f);
            // A panel shown again in the meantime stays up.
            if (!isAdShowing) {
                panelAd.SetActive(false);
            }
        }

        /// <summary>
        /// The cache is used only when both keys are set, the stored time plus 15 minutes is later
        /// than now, and the stored reply holds at least one entry. A reply stored 14 minutes ago
        /// is used; one stored 16 minutes ago is not.
        /// </summary>
        private bool GetDataFromCache() {
            string cachedTime = PlayerPrefs.GetString(MOREGAME_CACHE_TIME);
            string json = PlayerPrefs.GetString(MOREGAME_CACHE);

            if (!string.IsNullOrEmpty(cachedTime) && !string.IsNullOrEmpty(json)) {
                DateTime theTime;
                // A time that does not read in that form stays DateTime.MinValue, so the cache
                // counts as expired.
                DateTime.TryParseExact(cachedTime, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out theTime);
                int diff = DateTime.Compare(theTime.AddMinutes(MOREGAME_CACHE_TIMEOUT), DateTime.UtcNow);
                if (diff > 0) {
                    ServerResponse<MoreGameResponse> dataResponse = JsonConvert.DeserializeObject<ServerResponse<MoreGameResponse>>(json);
                    if (dataResponse != null && dataResponse.data != null && dataResponse.data.ListAdData != null && dataResponse.data.ListAdData.Count > 0) {
                        TakeAdData(dataResponse.data);
                        return true;
                    }
                }
            }
            return false;
        }

        private void ResetAd() {
            isAdShowing = false;
            isAdLoading = false;
        }

        private void TakeAdData(MoreGameResponse moreGameResponse) {
            if (moreGameResponse == null || moreGameResponse.ListAdData == null || moreGameResponse.ListAdData.Count == 0) {
                return;
            }

            // Drops entries from the end until they fit the slots; 7 entries and 5 slots remove
            // the last 2. This changes the list passed in.
            while(moreGameResponse.ListAdData.Count > listAdItem.Count) {
                moreGameResponse.ListAdData.RemoveAt(moreGameResponse.ListAdData.Count - 1);
            }
            cacheMoreGame = moreGameResponse;
            // Activates and fills one slot per entry and hides the rest, so no slot left over from
            // an earlier, longer list stays visible.
            for (int i = 0; i < listAdItem.Count; i++) {
                if (i < cacheMoreGame.ListAdData.Count) {
                    MoreGameData adData = cacheMoreGame.ListAdData[i];
                    listAdItem[i].gameObject.SetActive(true);
                    if (i == 0) {
                        listAdItem[i].SetItem(adData, spriteCoin, this);
                    } else {
                        listAdItem[i].SetItem(adData, spriteCoin, this);
                    }
                } else {
                    listAdItem[i].gameObject.SetActive(false);
                }
            }

            if (onLoaded != null) {
                onLoaded();
            }

        }

        private void GetAd(int offset, int limit) {
            try {
                StringBuilder sbPath = new StringBuilder();
                sbPath.Append(pathGetMoreGame);
                // With offset 0 and limit 5 the path reads
                // ads/moregames?orientation=…&os=…&limit=5; a zero offset or limit is left out.
                sbPath.Append("?orientation=" + AdHelper.GetOrientation());
                sbPath.Append("&os=" + AdHelper.GetOS());
                if (offset != 0) {
                    sbPath.Append("&offset=" + offset);
                }
                if (limit != 0) {
                    sbPath.Append("&limit=" + limit);
                }
                G2Logger.Log(sbPath.ToString());
                // Set before the request is sent. It is cleared when no request goes out, in
                // GetAdCallback, or by ResetAd when the panel closes or a game is clicked.
                isAdLoading = true;
                BestHTTP.HTTPRequest request;
                if (SdkManager.Instance.PrepareRequest(sbPath.ToString(), BestHTTP.HTTPMethods.Get, GetAdCallback, out request)) {
					request.Send();
                } else {
                    isAdLoading = false;
                    G2Logger.Log("400 Sdk manager is not initialized");
                    if (onFailedToLoad != null) {
                        onFailedToLoad(400, "Sdk manager is not initialized");
                    }
                }
            }
            catch (Exception ex) {
                isAdLoading = false;
                G2Logger.Log(ex.ToString());
                if (onFailedToLoad != null) {
                    onFailedToLoad(400, "Sdk manager is not initialized");
                }
            }
        }

        private void GetAdCallback(BestHTTP.HTTPRequest req, BestHTTP.HTTPResponse resp) {
            // Cleared first, so every branch below, including the early returns, leaves a new load
            // allowed.
            isAdLoading = false;
            // No response, an empty body and an HTTP failure all fall back to the cache. A failure
            // is reported only when the cache is missing or older than 15 minutes.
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
                            G2Logger.Log("DataAsText null or empty ");
                            onFailedToLoad(408, "Request Time-out: Network connection problems");
                        }
                    }
                    
                    return;
                }
                G2Logger.Log(resp.DataAsText);

                try {
                    var dataResponse = JsonConvert.DeserializeObject<ServerResponse<MoreGameResponse>>(resp.DataAsText);
                    // A positive code in the reply is reported as a failure and the reply is not
                    // cached.
                    if (dataResponse.code > 0) {
                        if (onFailedToLoad != null) {
                            onFailedToLoad(dataResponse.code, "error = " + dataResponse.code);
                        }
                        return;
                    }
					
                    // The time and the raw reply are stored before TakeAdData runs, so
                    // GetDataFromCache can later deserialize the same text.
                    PlayerPrefs.SetString(MOREGAME_CACHE_TIME, DateTime.UtcNow.ToString("o"));
                    PlayerPrefs.SetString(MOREGAME_CACHE, resp.DataAsText);

                    TakeAdData(dataResponse.data);
                }
                catch (Exception ex) {
                    G2Logger.Log(ex.ToString());
                    if (onFailedToLoad != null) {
                        onFailedToLoad(resp.StatusCode, "Exception " + ex);
                    }
                    
                }
            } else {
                G2Logger.Log("Fail " + resp.StatusCode + " - " + resp.Message + " " + resp.DataAsText);
                
                if (!GetDataFromCache()) {
                    if (onFailedToLoad != null) {
                        onFailedToLoad(resp.StatusCode, resp.Message);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Server reply payload; the JSON keys "1" and "2" map to GroupId and ListAdData.
    /// </summary>
    public class MoreGameResponse {
        [JsonProperty("1")]
        public string GroupId { get; set; }
        [JsonProperty("2")]
        public List<MoreGameData> ListAdData { get; set; }
    }
}
