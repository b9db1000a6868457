using ALLATRO.Sdk.Services.Interfaces;
using ALLATRO.Sdk.Services.Manager;
using ALLATRO.Sdk.Utils;
using BestHTTP;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace ALLATRO.Sdk.Services.Ads
{
    /// <summary>
    /// Full-screen cross-promotion service. At start it loads the popup sets from the studio API
    /// into its FullPopupController, which downloads their images and shows them by set id.
    /// </summary>
    public class AdManager : MonoBehaviour, IAdsManager, IG2Service
    {
        public FullPopupController fullPopupController;
        public ImageLoader imageLoader;
        public Sprite coinSprite;

        private const string pathGetPopup = "ads/popup";

        public Action onOpening { get; set; }
        public Action onClosed { get; set; }
        public Action onLeavingApplication { get; set; }
        /// <summary>
        /// Called on every slide click: the reward the first time for a bundle, 0 after that.
        /// </summary>
        public Action<int> onGetReward { get; set; }
        public Action<string> onFailedToLoad { get; set; }

        void Awake()
        {
            SdkManager.Instance.RegisterService(ServiceType.ADVERTISEMENT, this);
        }

        void OnDestroy()
        {
            SdkManager.Instance.UnregisterService(ServiceType.ADVERTISEMENT, this);
        }

        void Start()
        {
            // Init hooks the image events, so it runs once, here.
            fullPopupController.Init(imageLoader, coinSprite);
            LoadPopups();
        }

        /// <summary>
        /// Replaces all four listeners; a null one is simply not called.
        /// </summary>
        public void RegisterInterstitialListener(Action onOpening, Action onClosed, Action onLeavingApplication, Action<int> onGetReward)
        {
            this.onOpening = onOpening;
            this.onClosed = onClosed;
            this.onLeavingApplication = onLeavingApplication;
            this.onGetReward = onGetReward;
        }

        public bool IsInterstitialLoaded(int id)
        {
            return fullPopupController.IsAdLoaded(id);
        }

        public void ShowInterstitial(int id)
        {
            fullPopupController.ShowAd(id);
        }

        private void LoadPopups()
        {
            try
            {
                StringBuilder sbPath = new StringBuilder();
                sbPath.Append(pathGetPopup);
                sbPath.Append("?orientation=" + AdHelper.GetOrientation());
                sbPath.Append("&os=" + AdHelper.GetOS());
                HTTPRequest request;
                if (SdkManager.Instance.PrepareRequest(sbPath.ToString(), HTTPMethods.Get, LoadPopupsCallback, out request))
                {
                    G2Logger.Log(request.Uri + "");
                    request.Send();
                }
                else
                {
                    G2Logger.Log("400 Sdk manager is not initialized");
                    if (onFailedToLoad != null)
                    {
                        onFailedToLoad("Sdk manager is not initialized");
                    }
                }
            }
            catch (Exception ex)
            {
                G2Logger.Log("Exception " + ex);
            }
        }

        private void LoadPopupsCallback(HTTPRequest req, HTTPResponse resp)
        {
            string error = null;
            if (resp == null)
            {
                error = "408 Request Time-out: Network connection problems";
            }
            else if (!resp.IsSuccess)
            {
                error = resp.StatusCode + " " + resp.Message;
            }
            else
            {
                try
                {
                    var serverResponse = JsonConvert.DeserializeObject<ServerResponse<List<PopupResponse>>>(resp.DataAsText);
                    if (serverResponse == null || !serverResponse.IsSuccess() || serverResponse.data == null)
                    {
                        error = "error = " + (serverResponse == null ? resp.StatusCode : serverResponse.code);
                    }
                    else
                    {
                        // Each set downloads its images; it counts as loaded once one has arrived.
                        foreach (PopupResponse popup in serverResponse.data)
                        {
                            fullPopupController.LoadAds(popup.Id, popup.GroupId, popup.ListAdData);
                        }
                    }
                }
                catch (Exception ex)
                {
                    error = "Exception " + ex;
                }
            }

            if (error != null)
            {
                G2Logger.Log("ALLATRO POPUP " + error);
                if (onFailedToLoad != null)
                {
                    onFailedToLoad(error);
                }
            }
        }
    }

    /// <summary>
    /// One popup set as the studio API sends it, under numeric JSON keys.
    /// </summary>
    public class PopupResponse
    {
        [JsonProperty("1")]
        public int Id { get; set; }
        [JsonProperty("2")]
        public string GroupId { get; set; }
        [JsonProperty("3")]
        public List<PopupData> ListAdData { get; set; }
    }
}
