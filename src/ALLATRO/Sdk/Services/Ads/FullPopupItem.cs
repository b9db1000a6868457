/*
 * Builds the popup's slides and page dots and forwards user actions to FullPopupController.
 * SetItem must run first, since ChangeCurrentAdsCenter, OpenGame and Close use the controller and
 * the index map it stores. OpenGame and Close run Reset before calling the controller, so the next
 * SetItem starts from empty containers.
 */
using ALLATRO.Sdk.Services.Ads;
using ALLATRO.Sdk.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ALLATRO.Sdk.Services.Ads
{
    public class FullPopupItem : MonoBehaviour
    {
        public GameObject slideItem;
        public RectTransform contentRectTransform;
        public CanvasScaler canvasScaler;
        public RectTransform dotGroupTransform;
        public GameObject dotPrefab;

        private FullPopupController popupController;
        /// <summary>
        /// Maps a slide's position among the created slides to its bundle id.
        /// </summary>
        private Dictionary<int, string> dictIndexBundleId = new Dictionary<int, string>();
        /// <summary>
        /// Horizontal gap, in local units, between the centres of neighbouring dots.
        /// </summary>
        private float distanceBetweenTwoDot = 40;

        /// <summary>
        /// ratio rescales the screen size to the canvas reference width. For a 1080x1920 screen
        /// with reference width 720, ratio is 0.667 and each slide is 720x1280. Only entries with a
        /// sprite get a slide. The dot count comes from dictSprite.Count, so one sprite gives no
        /// dots.
        /// </summary>
        public void SetItem(List<PopupData> listAdData, Dictionary<string, Sprite> dictSprite, Sprite spriteCoin, FullPopupController popupController, int cellSizeX, int cellSizeY)
        {
            float ratio = this.canvasScaler.referenceResolution.x / cellSizeX;
            this.popupController = popupController;
            int slideIndex = 0;
            for (int i = 0; i < listAdData.Count; i++)
            {
                if (dictSprite.ContainsKey(listAdData[i].BundleId))
                {
                    GameObject clone = Instantiate(slideItem);
                    clone.transform.SetParent(contentRectTransform, false);
                    clone.GetComponent<RectTransform>().sizeDelta = new Vector2(cellSizeX * ratio, cellSizeY * ratio);
                    clone.gameObject.name = listAdData[i].BundleId;
                    // slideIndex counts only the slides actually created, so the indexes passed to
                    // ChangeCurrentAdsCenter stay contiguous even when some bundles are skipped.
                    dictIndexBundleId.Add(slideIndex, clone.gameObject.name);
                    slideIndex++;
                    Button button = clone.GetComponent<Button>();
                    // The listener reads the clone's name when tapped, so it opens the bundle that
                    // this slide was built for.
                    button.onClick.AddListener(() =>
                    {
                        OpenGame(clone.gameObject.name);
                    });

                    SlideItem slide = clone.GetComponent<SlideItem>();
                    PopupData popupData = listAdData[i];
                    slide.SetItem(popupData.BundleId, dictSprite[listAdData[i].BundleId], spriteCoin, popupData.Reward);
                }
            }

            if (dictSprite.Count > 1)
            {
                insertDot(dictSprite.Count);
            }
        }

        /// <summary>
        /// Centres the dots on zero. For 4 dots, startPoint is -((4-2)/2*40+20) = -60, giving -60,
        /// -20, 20, 60. For 3 dots it is -40, giving -40, 0, 40.
        /// </summary>
        public void insertDot(int numOfDot)
        {
            float startPoint = 0;
            if (numOfDot % 2 == 0)
            {
                startPoint = ((numOfDot - 2) / 2) * distanceBetweenTwoDot + distanceBetweenTwoDot / 2;
            }
            else
            {
                startPoint = ((numOfDot - 1) / 2) * distanceBetweenTwoDot;
            }
            startPoint *= -1;
            for (int i = 0; i < numOfDot; i++)
            {
                GameObject clone = Instantiate(dotPrefab);
                clone.transform.SetParent(dotGroupTransform, false);
                clone.GetComponent<RectTransform>().localPosition = new Vector3(startPoint + distanceBetweenTwoDot * i, 0, 0);
            }
        }

        /// <summary>
        /// index must be one stored by SetItem; an unknown index makes the dictionary lookup throw.
        /// </summary>
        public void ChangeCurrentAdsCenter(int index)
        {
            popupController.OnShowAds(dictIndexBundleId[index]);
        }

        public void OpenGame(string bundleid)
        {
            Reset();
            this.popupController.ClickAds(bundleid);
        }

        public void Close()
        {
            Reset();
            this.popupController.CloseAds();
        }

        /// <summary>
        /// Walks the children from last to first while destroying them, and clears the index map
        /// for the next SetItem.
        /// </summary>
        public void Reset()
        {
            int childLengh = contentRectTransform.childCount;
            for (int i = childLengh - 1; i >= 0; i--)
            {
                Destroy(contentRectTransform.GetChild(i).gameObject);
            }

            int dotLengh = dotGroupTransform.childCount;
            for (int i = dotLengh - 1; i >= 0; i--)
            {
                Destroy(dotGroupTransform.GetChild(i).gameObject);
            }
            dictIndexBundleId.Clear();
        }
    }
}
