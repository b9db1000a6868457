/*
 * Shows full-screen cross-promotion popups, each a set of PopupData entries kept under an integer
 * id. LoadAds registers a set and asks the shared ImageLoader for each image. LoadImageDone adds
 * each arriving sprite to every set that lists that bundle, and a set counts as loaded once it
 * holds one sprite. ShowAd passes the loaded set to FullPopupItem. That item reports back through
 * OnShowAds when a slide is centered, ClickAds when one is tapped and CloseAds when it is
 * dismissed. Init must run before LoadAds or TryLoadAd, since they call imageLoader.
 */
using ALLATRO.Sdk.Services.Manager;
using ALLATRO.Sdk.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace ALLATRO.Sdk.Services.Ads
{
    public class FullPopupController : MonoBehaviour
    {
        /// <summary>
        /// Source of the host callbacks; each one is checked for null before it is invoked, so any
        /// of them may be left unset.
        /// </summary>
        public AdManager adsManager;
        public FullPopupItem itemAds;

        private ImageLoader imageLoader;
        private Sprite coinSprite;
        private int viewTime;
        private bool isAdShowing;
        /// <summary>
        /// Key of the set shown by the last successful ShowAd; OnShowAds, ClickAds and CloseAds
        /// index dictPopupData with it, so they assume that id is still present.
        /// </summary>
        private int idAdShowing;
        /// <summary>
        /// One FullPopupData per popup id; LoadAds is the only place entries are added or replaced.
        /// </summary>
        private Dictionary<int, FullPopupData> dictPopupData = new Dictionary<int, FullPopupData>();
        private List<string> listBundleIdShowing = new List<string>();
        /// <summary>
        /// Bundles whose impression has already been logged; it is never cleared here, so each
        /// bundle logs at most one impression for the life of this controller.
        /// </summary>
        private List<string> listBundleIdShowed = new List<string>();

        /// <summary>
        /// Subscribes to the loader's events, so that images requested by LoadAds and TryLoadAd
        /// come back through LoadImageDone and LoadImageFail.
        /// </summary>
        public void Init(ImageLoader imageLoader, Sprite coinSprite)
        {
            this.imageLoader = imageLoader;
            this.coinSprite = coinSprite;
            imageLoader.onImageLoaded += LoadImageDone;
            imageLoader.onImageFailedToLoad += LoadImageFail;
        }

        public bool IsAdShowing()
        {
            return this.isAdShowing;
        }

        /// <summary>
        /// An id whose set already holds a sprite is left untouched and nothing is requested. An id
        /// with no sprite yet is replaced by a fresh set, dropping its old list, and a new id is
        /// added. Every image in adData is then requested, even ones another set may already hold.
        /// </summary>
        public void LoadAds(int id, string groupId, List<PopupData> adData)
        {
            if (this.dictPopupData.ContainsKey(id))
            {
                if (this.dictPopupData[id].IsAdLoaded())
                {
                    return;
                }
                else
                {
                    this.dictPopupData[id] = new FullPopupData(id, groupId, adData);
                }
            }
            else
            {
                this.dictPopupData.Add(id, new FullPopupData(id, groupId, adData));
            }

            for (int i = 0; i < adData.Count; i++)
            {
                imageLoader.GetImage(adData[i].BundleId, adData[i].ImgUrl, AdEnums.ImageType.POPUP);
            }
        }

        public bool IsAdLoaded(int id)
        {
            if (this.dictPopupData.ContainsKey(id) && this.dictPopupData[id].IsAdLoaded())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Re-requests only the images still missing from the set's DictSprite, for example after a
        /// failed load; an unknown id does nothing.
        /// </summary>
        public void TryLoadAd(int id)
        {
            if (this.dictPopupData.ContainsKey(id) == true)
            {
                for (int i = 0; i < this.dictPopupData[id].ListAdData.Count; i++)
                {
                    PopupData data = this.dictPopupData[id].ListAdData[i];
                    if (this.dictPopupData[id].DictSprite.ContainsKey(data.BundleId))
                    {
                        continue;
                    }
                    imageLoader.GetImage(data.BundleId, data.ImgUrl, AdEnums.ImageType.POPUP);
                }
            }
        }

        /// <summary>
        /// Returns silently when the set has no sprite or another popup is up. onOpening fires
        /// before the item is built, and the screen size in pixels becomes the slide cell size.
        /// </summary>
        public void ShowAd(int id)
        {
            try
            {
                if (!this.dictPopupData.ContainsKey(id) || !this.dictPopupData[id].IsAdLoaded())
                {
                    return;
                }
                if (this.isAdShowing)
                {
                    return;
                }
                if (adsManager.onOpening != null)
                {
                    adsManager.onOpening();
                }

                // Snapshot of the bundles that have a sprite at the moment the popup opens.
                listBundleIdShowing = new List<string>(dictPopupData[id].DictSprite.Keys);

                idAdShowing = id;
                isAdShowing = true;
                viewTime = 0;
                itemAds.SetItem(dictPopupData[id].ListAdData, dictPopupData[id].DictSprite, coinSprite, this, Screen.width, Screen.height);
                itemAds.gameObject.SetActive(true);
            }
            catch (Exception ex)
            {
                if (adsManager.onClosed != null)
                {
                    adsManager.onClosed();
                }
                if (isAdShowing)
                {
                    isAdShowing = false;
                    itemAds.gameObject.SetActive(false);
                }

                G2Logger.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Called when a slide becomes centered; only the first sighting of a bundle records an
        /// impression and sends the show log.
        /// </summary>
        public void OnShowAds(string bundleId)
        {
            if (!listBundleIdShowed.Contains(bundleId))
            {
                listBundleIdShowed.Add(bundleId);
                PopupData adData = dictPopupData[idAdShowing].GetPopupDataByBundleId(bundleId);
                AdHelper.AddToListAdImpressions(adData.BundleId, adData.ImgUrl);
                AdHelper.SendLogShowAd(adData.GetId, null);
            }
        }


        /// <summary>
        /// A bundle not yet rewarded gets its Reward, click log 1 and is recorded as rewarded. A
        /// repeat click still fires onGetReward, but with 0, and logs 0. Both paths fire
        /// onLeavingApplication before the popup is reset and the store is opened.
        /// </summary>
        public void ClickAds(string bundleId)
        {
            PopupData adData = dictPopupData[idAdShowing].GetPopupDataByBundleId(bundleId);
            if (!AdHelper.IsReceivedReward(adData.BundleId))
            {
                if (adsManager.onLeavingApplication != null)
                {
                    adsManager.onLeavingApplication();
                }
                if (adsManager.onGetReward != null)
                {
                    adsManager.onGetReward(adData.Reward);
                }
                AdHelper.SendLogClickAd(adData.GetId, 1);
                AdHelper.AddNewBundleReceivedReward(adData.BundleId);
            }
            else
            {
                if (adsManager.onLeavingApplication != null)
                {
                    adsManager.onLeavingApplication();
                }
                if (adsManager.onGetReward != null)
                {
                    adsManager.onGetReward(0);
                }
                AdHelper.SendLogClickAd(adData.GetId, 0);
            }
            ResetAds();
            AdHelper.OpenGame(adData.BundleId, adData.StoreUrl);
        }

        /// <summary>
        /// The close log uses the group id of the set being shown.
        /// </summary>
        public void CloseAds()
        {
            FullPopupData dataPopup = dictPopupData[idAdShowing];
            if (adsManager.onClosed != null)
            {
                adsManager.onClosed();
            }

            AdHelper.SendLogCloseAd(dataPopup.GroupId);
            ResetAds();
        }

        /// <summary>
        /// Only hides the item and clears the flag; the slides and dots are destroyed by
        /// FullPopupItem.Reset before it calls ClickAds or CloseAds.
        /// </summary>
        private void ResetAds()
        {
            isAdShowing = false;
            itemAds.gameObject.SetActive(false);
        }

        /// <summary>
        /// Any failed image is reported, whichever set asked for it, and the log line is written
        /// only when a callback is registered.
        /// </summary>
        private void LoadImageFail(string bundleId)
        {
            if (adsManager.onFailedToLoad != null)
            {
                G2Logger.Log("ALLATRO POPUP Cannot load image");
                adsManager.onFailedToLoad("Cannot load image");
            }
        }

        /// <summary>
        /// The sprite goes into every set whose list contains the bundle and replaces any earlier
        /// one. For example, bundle b listed under ids 1 and 2 makes both sets count as loaded.
        /// </summary>
        private void LoadImageDone(string bundleId, Sprite sprite)
        {
            foreach (KeyValuePair<int, FullPopupData> item in this.dictPopupData)
            {
                if (item.Value.GetPopupDataByBundleId(bundleId) != null)
                {
                    if (item.Value.DictSprite.ContainsKey(bundleId))
                    {
                        item.Value.DictSprite[bundleId] = sprite;
                    }
                    else
                    {
                        item.Value.DictSprite.Add(bundleId, sprite);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds one popup's entries and the sprites loaded so far, keyed by bundle id; DictSprite
    /// starts empty, so a new set is not loaded.
    /// </summary>
    public class FullPopupData
    {
        public FullPopupData(int id, string groupId, List<PopupData> listAdData)
        {
            this.Id = id;
            this.GroupId = groupId;
            this.ListAdData = listAdData;
            this.DictSprite = new Dictionary<string, Sprite>();
        }

        public int Id
        {
            set;
            get;
        }
        public string GroupId
        {
            set;
            get;
        }
        public List<PopupData> ListAdData
        {
            set;
            get;
        }
        public Dictionary<string, Sprite> DictSprite
        {
            set;
            get;
        }
        /// <summary>
        /// Returns the first entry whose BundleId matches by ordinal string comparison, or null
        /// when none does.
        /// </summary>
        public PopupData GetPopupDataByBundleId(string bundleId)
        {
            for (int i = 0; i < this.ListAdData.Count; i++)
            {
                if (this.ListAdData[i].BundleId.Equals(bundleId))
                {
                    return ListAdData[i];
                }
            }
            return null;
        }

        /// <summary>
        /// One sprite is enough, even if the set's other images failed; FullPopupItem then builds
        /// slides only for the entries that have one.
        /// </summary>
        public bool IsAdLoaded()
        {
            if (DictSprite.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
