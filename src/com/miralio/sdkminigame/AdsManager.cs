/*
 * Fetches one advertisement from a configured server, shows it as an image panel and reports
 * views, clicks and closes back to the server. GetAds sends a request keyed by OS and orientation,
 * and its reply fills the shared adsNow record; the code then either reuses the image cached on
 * disk under the same id or downloads a new one, and LoadAdsDone puts the texture on rawImage.
 * Failure paths fall back to LoadAdsWhenNoConnection, which rebuilds adsNow from the id and URL
 * last saved in PlayerPrefs, or from the default sprite and URL. ShowAds sends a view log whose
 * reply id, kept in idLog, is required by the later click or close log, so a view must be logged
 * before a click can be.
 */
namespace com.miralio.sdkminigame
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using BestHTTP;
    using LitJson;
    using UnityEngine;
    using UnityEngine.UI;
    using Image = UnityEngine.UI.Image;

    public class AdsManager : MonoBehaviour
    {
        /// <summary>
        /// Shows the current ad texture; LoadAdsDone swaps it, and ShowAds treats a null texture as
        /// nothing ready to show.
        /// </summary>
        public RawImage rawImage;
        /// <summary>
        /// Its active state is the ad's visibility: ShowAds turns it on, click and close turn it
        /// off, and CheckIsShowAds reads it so that a new ad is not swapped in while one is being
        /// viewed.
        /// </summary>
        public GameObject panel;
        public Sprite spriteAdsDefault;

        public string urlDefaultAndroid = "http://game-portal.example";
        public string urlDefaultIOS = "http://game-portal.example";

        private Texture2D textureAdsDefault;
        /// <summary>
        /// Id marking the built-in ad; when it is the stored id it means no downloaded ad is
        /// cached, and LoadLastTextureId returns it when nothing was saved.
        /// </summary>
        private string textureIdDefault = "default";
        /// <summary>
        /// Store link opened on click; it is set only in LoadAdsDone, so it always belongs to the
        /// texture currently on rawImage.
        /// </summary>
        private string urlAds;

        /// <summary>
        /// The ad being loaded or shown, written by the server callback and the fallback paths and
        /// read by ShowAds and the log senders.
        /// </summary>
        private Ads adsNow = new Ads();

        public OnAdsClickListener adsClickListener;
        public OnAdsClickListener adsCloseListener;
        public OnAdsClickListener adsShowListener;
        public OnAdsClickListener adsLoadDoneListener;
        public OnAdsErrorListener adsLoadFailListener;

        /// <summary>
        /// Log id returned for the last view; SendLogClickAds sends nothing while it is empty and
        /// clears it after sending, so each view gets at most one click or close log.
        /// </summary>
        private string idLog = string.Empty;
        /// <summary>
        /// Holds the start time in seconds when a view is logged, then the elapsed milliseconds
        /// once SendLogClickAds has run.
        /// </summary>
        private float viewTime;

        void Awake()
        {
            textureAdsDefault = new Texture2D(Screen.width, Screen.height);
            // The default ad uses the sprite's own texture, which is why LoadAdsDone never
            // destroys it.
            textureAdsDefault = spriteAdsDefault.texture;
        }

        public void ClickAds()
        {
            // GetAds only sends a request whose reply is handled later, so adsNow.Id read after it
            // still names the ad that was clicked.
            panel.SetActive(false);
            Application.OpenURL(urlAds);
            if (adsClickListener != null)
                adsClickListener();
            GetAds();
            // Type 1 marks a click; CloseAds sends 0 for the same view entry.
            SendLogClickAds(adsNow.Id, 1);
        }

        public void CloseAds()
        {
            panel.SetActive(false);
            if (adsCloseListener != null)
                adsCloseListener();
            GetAds();
            SendLogClickAds(adsNow.Id, 0);
        }

        void LoadAdsDone()
        {
            // Destroys only a downloaded or disk-loaded texture that is being replaced; the
            // default texture and the one about to be shown are kept.
            if (rawImage.texture != null && rawImage.texture != textureAdsDefault && rawImage.texture != adsNow.textureAds)
                Destroy(rawImage.texture);
            rawImage.texture = adsNow.textureAds;
            urlAds = adsNow.StoreURL;
            if (adsLoadDoneListener != null)
                adsLoadDoneListener();
        }

        public void ShowAds()
        {
            // An ad counts as ready only with a non-empty store URL and a texture on rawImage.
            if (adsNow.StoreURL != null && !adsNow.StoreURL.Equals(string.Empty) && rawImage.texture != null)
            {
                panel.SetActive(true);
                SendLogViewAds(adsNow.Id);
            }
            else
            {
                // Refills adsNow from the cache or the default ad before trying again; the
                // default ad stands in for a cached one with no StoreURL, so the retry shows.
                LoadAdsWhenNoConnection();
                ShowAds();
            }
        }

        public void GetAds()
        {
            GetAdsFromServer();
        }

        void LoadAdsWhenNoConnection()
        {
            // Uses the default ad when no downloaded ad is cached (the stored id is the default
            // one) or the stored URL is empty; otherwise rebuilds the last downloaded ad from
            // PlayerPrefs and its image file.
            if (LoadLastTextureId().Equals(textureIdDefault) || string.IsNullOrEmpty(LoadLastUrl()))
            {
                adsNow.Id = textureIdDefault;
                // The default store link is chosen by the platform UtilSDK reports.
                adsNow.StoreURL = UtilSDK.CheckOS() == UtilSDK.OS.IOS ? urlDefaultIOS : urlDefaultAndroid;
                adsNow.textureAds = textureAdsDefault;
                LoadAdsDone();
            }
            else
            {
                adsNow.Id = LoadLastTextureId();
                adsNow.StoreURL = LoadLastUrl();

                adsNow.textureAds = LoadTextureInLocal(LoadLastTextureId());
                LoadAdsDone();
            }
        }

        #region SERVER

        void GetAdsFromServer()
        {
            // The OS and orientation enum values are sent as numbers, forming two path segments
            // after the configured base URL.
            string os = ((byte)UtilSDK.CheckOS()).ToString();
            string orientation = ((byte)UtilSDK.CheckOrientation()).ToString();
            HTTPRequest request = new HTTPRequest(new Uri(SDKManager.instance.configLoader.urlGetAdsFromServer + "/" + os + "/" + orientation), HTTPMethods.Get, CallBackRequestServer);
            request.AddHeader("X-API-KEY", SDKManager.instance.configLoader.apiKey);
            request.AddHeader("APP-ID", Application.identifier);
            request.Send();
        }

        void SendLogViewAds(string adsId)
        {
            // A view log (Type 0) goes to the same endpoint as click logs; its reply body is the
            // log id kept in idLog.
            HTTPRequest request = new HTTPRequest(new Uri(SDKManager.instance.configLoader.urlRequestLogClickAds), HTTPMethods.Post, CallBackRequestViewAds);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("X-API-KEY", SDKManager.instance.configLoader.apiKey);
            request.AddHeader("APP-ID", Application.identifier);
            AdvertisementLogRequest log = new AdvertisementLogRequest();
            log.AdsId = adsId;
            log.ApplicationId = Application.identifier;
            log.UserOS = (byte)UtilSDK.CheckOS();
            log.Type = 0;
            // Starts the viewing clock that SendLogClickAds turns into milliseconds.
            viewTime = Time.realtimeSinceStartup;

            JsonWriter write = new JsonWriter();
            JsonMapper.ToJson(log, write);

            request.RawData = Encoding.ASCII.GetBytes(write.ToString());
            request.Send();
        }

        void CallBackRequestViewAds(HTTPRequest req, HTTPResponse resp)
        {
            if (resp != null && resp.IsSuccess)
            {
                Debug.Log("IsSuccess " +resp.DataAsText);
                // The reply is a JSON string, so its quotes are stripped to keep the bare id for
                // the later click or close log.
                idLog = resp.DataAsText.Replace("\"",string.Empty);
            }
            else if (resp != null)
            {
                Debug.Log("Fail " + resp.StatusCode + " - " + resp.Message + " - " + resp.DataAsText);
            }
        }

        void SendLogClickAds(string adsId,byte type)
        {
            // Turns the seconds since the view log into whole milliseconds: a view at 10.0 s
            // closed at 12.5 s gives 2500.
            viewTime = (int)((Time.realtimeSinceStartup - viewTime) * 1000);
            // Without a view log id there is no entry to attach the click to, so no request is
            // sent.
            if (string.IsNullOrEmpty(idLog))
            {
                return;
            }
            HTTPRequest request = new HTTPRequest(new Uri(SDKManager.instance.configLoader.urlRequestLogClickAds), HTTPMethods.Post, CallBackRequestClick);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("X-API-KEY", SDKManager.instance.configLoader.apiKey);
            request.AddHeader("APP-ID", Application.identifier);
            AdvertisementLogRequest log = new AdvertisementLogRequest();
            // This log refers to the earlier view entry by Id and carries only type and viewing
            // time; AdsId, ApplicationId and UserOS are left unset.
            log.Type = type;
            log.ViewingTime = (int) viewTime;
            log.Id = idLog;

            JsonWriter write = new JsonWriter();
            JsonMapper.ToJson(log, write);

            request.RawData = Encoding.ASCII.GetBytes(write.ToString());
            request.Send();
            // Cleared so a second click or close for the same view sends nothing.
            idLog = string.Empty;
        }

        void CallBackRequestClick(HTTPRequest req, HTTPResponse resp)
        {
            if (resp != null && resp.IsSuccess)
            {
                Debug.Log("IsSuccess " + resp.Data);
            }
            else if (resp != null)
            {
                Debug.Log("Fail " + resp.StatusCode + " - " + resp.Message + " - " + resp.DataAsText);
            }
        }

        void CallBackRequestServer(HTTPRequest req, HTTPResponse resp)
        {
            if (resp != null && resp.IsSuccess)
            {
                JsonReader jsonReader = new JsonReader(resp.DataAsText);
                // Parses the reply into a loose dictionary whose keys, such as Id and ImagePath,
                // are then read by name.
                var adsData = JsonMapper.ToObject<Dictionary<string, object>>(jsonReader);

                if (adsData != null)
                {
                    // A reply with status False is an error report: its message goes to the fail
                    // listener and the cached or default ad is loaded instead.
                    if (adsData.ContainsKey("status") && adsData["status"].ToString().Equals("False"))
                    {
                        if (adsLoadFailListener != null)
                        {
                            adsLoadFailListener(adsData["message"].ToString());
                        }
                        LoadAdsWhenNoConnection();
                        return;
                    }

                    adsNow.Id = adsData["Id"].ToString();
                    adsNow.ImagePath = adsData["ImagePath"].ToString();
                    adsNow.StoreURL = adsData["StoreURL"].ToString();
                    adsNow.Type = adsData["Type"].ToString();
                }
                else
                {
                    LoadAdsWhenNoConnection();
                    return;
                }

                // While the panel is visible the reply's data stays in adsNow but no image is
                // loaded, so the ad on screen keeps its texture and link.
                if (CheckIsShowAds())
                {
                    return;
                }

                // Same id as the cached ad means the image on disk is reused and nothing is
                // downloaded.
                if (LoadLastTextureId().Equals(adsNow.Id))
                {
                    adsNow.Id = LoadLastTextureId();
                    adsNow.StoreURL = LoadLastUrl();

                    adsNow.textureAds = LoadTextureInLocal(adsNow.Id);
                    LoadAdsDone();
                }
                else
                {
                    DownloadImages(adsNow.ImagePath);
                }
            }
            else
            {
                // A null response means no reply arrived, reported as no connection; both failure
                // cases then load the cached or default ad.
                if (resp != null)
                {
                    if (adsLoadFailListener != null)
                        adsLoadFailListener("Load from server fail: " + resp.Message);
                }
                else
                {
                    if (adsLoadFailListener != null)
                        adsLoadFailListener("No connection");
                }
                LoadAdsWhenNoConnection();
            }
        }

        void DownloadImages(string urlImage)
        {
            Texture2D texAds;
            // The texture is sized to the screen in the current orientation before LoadImage fills
            // it with the downloaded image.
            if (UtilSDK.CheckOrientation() == UtilSDK.ORIENTATION.PORTRAIT)
            {
                texAds = new Texture2D(Screen.width, Screen.height);
            }
            else
            {
                texAds = new Texture2D(Screen.height, Screen.width);
            }
            HTTPRequest request = new HTTPRequest(new Uri(urlImage), ImageDownloaded);
            // The texture travels with the request in Tag so the callback can fill it.
            request.Tag = texAds;
            request.Send();
        }

        void ImageDownloaded(HTTPRequest req, HTTPResponse resp)
        {
            switch (req.State)
            {
                    case HTTPRequestStates.Finished:
                    // Finished only means a reply arrived; a non-success status still falls back
                    // to the cached or default ad.
                    if (resp.IsSuccess)
                    {
                        var texAds = req.Tag as Texture2D;
                        texAds.LoadImage(resp.Data);
                        adsNow.textureAds = texAds;

                        // The ad is shown first, then its URL, id and PNG copy are saved so the
                        // fallback and the same-id check can reuse them.
                        LoadAdsDone();

                        SaveLastUrl(adsNow.StoreURL);
                        SaveLastTextureId(adsNow.Id);
                        SaveTextureInLocal(adsNow.textureAds, adsNow.Id);
                    }
                    else
                    {
                        if (adsLoadFailListener != null)
                            adsLoadFailListener("Load image fail: " + resp.Message);
                        LoadAdsWhenNoConnection();
                    }
                    break;
                    // The error, abort and timeout states only notify the fail listener; no
                    // fallback ad is loaded in these cases.
                    case HTTPRequestStates.Error:
                    if (adsLoadFailListener != null)
                    {
                        adsLoadFailListener("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                    }
                    break;
                    case HTTPRequestStates.Aborted:
                    if (adsLoadFailListener != null)
                    {
                        adsLoadFailListener("Request Aborted!");
                    }
                    break;
                    case HTTPRequestStates.ConnectionTimedOut:
                    if (adsLoadFailListener != null)
                    {
                        adsLoadFailListener("Connection Timed Out!");
                    }
                    break;
                    case HTTPRequestStates.TimedOut:
                    if (adsLoadFailListener != null)
                    {
                        adsLoadFailListener("Processing the request Timed Out!");
                    }
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Builds the cache path image_&lt;id&gt;.dat under persistent data, returning null if the
        /// id, for example one containing ../, would resolve outside that folder.
        /// </summary>
        private string TexturePathInLocal(string textureId)
        {
            // The trailing separator makes the prefix check reject sibling folders whose names
            // only begin with the same text.
            string baseDir = Path.GetFullPath(Application.persistentDataPath + "/");
            string path = Path.GetFullPath(Application.persistentDataPath + "/image_" + textureId + ".dat");
            if (!path.StartsWith(baseDir, StringComparison.Ordinal))
            {
                return null;
            }
            return path;
        }

        /// <summary>
        /// True only for an id with an accepted path whose file exists.
        /// </summary>
        private bool checkTextureInLocal(string textureId)
        {
            string path = TexturePathInLocal(textureId);
            return path != null && FileHandler.isExist(path);
        }

        /// <summary>
        /// Returns a screen-sized texture even when the path is rejected, so callers always get a
        /// texture object.
        /// </summary>
        private Texture2D LoadTextureInLocal(string textureId)
        {
            Texture2D texAds;
            if (UtilSDK.CheckOrientation() == UtilSDK.ORIENTATION.PORTRAIT)
            {
                texAds = new Texture2D(Screen.width, Screen.height);
            }
            else
            {
                texAds = new Texture2D(Screen.height, Screen.width);
            }
            string path = TexturePathInLocal(textureId);
            if (path != null)
            {
                texAds.LoadImage(FileHandler.readBytes(path));
            }
            return texAds;
        }

        private void SaveTextureInLocal(Texture2D texture, string textureId)
        {
            string path = TexturePathInLocal(textureId);
            if (path == null)
            {
                return;
            }
            // Stored as PNG bytes despite the .dat name; LoadImage reads them back.
            FileHandler.writeBytes(path, texture.EncodeToPNG());
        }

        private string LoadLastUrl()
        {
            // Returns the Android default URL when none was saved.
            return PlayerPrefs.GetString("adsURL", urlDefaultAndroid);
        }

        private void SaveLastUrl(string s)
        {
            PlayerPrefs.SetString("adsURL", s);
        }

        private string LoadLastTextureId()
        {
            return PlayerPrefs.GetString("adsTextureId", textureIdDefault);
        }

        private void SaveLastTextureId(string s)
        {
            PlayerPrefs.SetString("adsTextureId", s);
        }

        /// <summary>
        /// Resets the stored id and URL so the next fallback uses the default ad; the image file on
        /// disk is left in place.
        /// </summary>
        public void ResetAdsInfor()
        {
            SaveLastUrl(urlDefaultAndroid);
            SaveLastTextureId(textureIdDefault);
        }

        public bool CheckIsShowAds()
        {
            return panel.activeInHierarchy;
        }
    }
}
