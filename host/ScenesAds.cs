/*
 * Builds the SDK's cross-promotion UI on the object it is given. One ImageLoader and one coin
 * sprite are made first and handed to the popup, bubble and more-games managers. Each manager then
 * gets its panels built under the SDK object's transform through Ui, has its buttons wired
 * straight to its own methods, and ends with its panels hidden. AdManager and FullPopupController
 * hold each other, while the bubble and more-games managers fill their listAdItem lists in build
 * order.
 */
using ALLATRO.Sdk.Services.Ads;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The SDK's cross-promotion objects on the SDK object: ImageLoader, AdManager with its
        /// FullPopupController and FullPopupItem (slide and dot prefabs), BubbleAdManager with five
        /// bubbles over a dimmed panel, and MoreGameManager with a panel of five games.
        /// </summary>
        internal static void BuildAds(GameObject sdk)
        {
            // The one coin sprite, on a blank 64 x 64 texture with its pivot at the bottom-left
            // corner, is shared by AdManager and MoreGameManager.
            var coin = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), Vector2.zero);
            coin.name = "coin";
            // This single ImageLoader is assigned to all three managers below.
            var imageLoader = sdk.AddComponent<ImageLoader>();

            var adManager = sdk.AddComponent<AdManager>();
            var popupController = sdk.AddComponent<FullPopupController>();
            adManager.fullPopupController = popupController;
            adManager.imageLoader = imageLoader;
            adManager.coinSprite = coin;
            var popupItem = Ui<FullPopupItem>("FullPopup", sdk.transform);
            // The controller and AdManager each hold the other, so the link is set in both
            // directions.
            popupController.adsManager = adManager;
            popupController.itemAds = popupItem;
            popupItem.canvasScaler = popupItem.gameObject.AddComponent<CanvasScaler>();
            popupItem.canvasScaler.referenceResolution = new Vector2(720, 1280);
            popupItem.contentRectTransform = Ui<RectTransform>("Content", popupItem.transform);
            popupItem.dotGroupTransform = Ui<RectTransform>("Dots", popupItem.transform);
            Ui<Button>("Close", popupItem.transform).onClick.AddListener(popupItem.Close);
            // The slide is made through CreatePrefab and its Coin and Reward parts through Ui's
            // prefab flag, so the whole slide is a prefab like the Dot. FullPopupItem receives it
            // through slideItem and the Dot through dotPrefab.
            var slide = GameObject.CreatePrefab("Slide", typeof(RectTransform));
            var slideItem = slide.AddComponent<SlideItem>();
            slideItem.imageAd = slide.AddComponent<Image>();
            slide.AddComponent<Button>();
            slideItem.imageCoin = Ui<Image>("Coin", slide.transform, true);
            slideItem.textReward = Ui<Text>("Reward", slideItem.imageCoin.transform, true);
            popupItem.slideItem = slide;
            popupItem.dotPrefab = GameObject.CreatePrefab("Dot", typeof(RectTransform));
            popupItem.dotPrefab.AddComponent<Image>();
            popupItem.gameObject.SetActive(false);

            var bubbles = sdk.AddComponent<BubbleAdManager>();
            bubbles.imageLoader = imageLoader;
            bubbles.imagePanelAd = Ui<Image>("BubblePanel", sdk.transform);
            // The panel's colour is black with zero alpha.
            bubbles.imagePanelAd.color = new Color(0, 0, 0, 0);
            bubbles.panelAd = bubbles.imagePanelAd.gameObject;
            // A tap anywhere on the panel closes the bubble ad through BubbleAdManager.CloseAd.
            bubbles.panelAd.AddComponent<Button>().onClick.AddListener(bubbles.CloseAd);
            bubbles.panelAd.SetActive(false);
            bubbles.bubbleGroup = Ui<RectTransform>("BubbleGroup", sdk.transform).gameObject;
            bubbles.startPosition = Ui<RectTransform>("BubbleStart", bubbles.bubbleGroup.transform);
            // The start point sits 560 units below the bubble group's origin, in local space.
            bubbles.startPosition.localPosition = new Vector3(0, -560, 0);
            // Bubbles 1 to 5 each cache their own object and transform and go into listAdItem in
            // that order, so listAdItem[0] is Bubble 1.
            for (int i = 1; i <= 5; i++)
            {
                var bubble = Ui<BubbleAdItem>("Bubble " + i, bubbles.bubbleGroup.transform);
                bubble.thisGameObject = bubble.gameObject;
                bubble.thisTransform = bubble.transform;
                bubble.canvasGroup = bubble.gameObject.AddComponent<CanvasGroup>();
                bubble.layoutElement = bubble.gameObject.AddComponent<LayoutElement>();
                bubble.skeletonGraphic = bubble.gameObject.AddComponent<SkeletonGraphic>();
                bubble.icon = Ui<Image>("Icon", bubble.transform);
                bubble.gameObject.AddComponent<Button>().onClick.AddListener(bubble.ClickAd);
                bubbles.listAdItem.Add(bubble);
            }
            bubbles.bubbleGroup.SetActive(false);

            var moreGames = sdk.AddComponent<MoreGameManager>();
            moreGames.imageLoader = imageLoader;
            moreGames.spriteCoin = coin;
            moreGames.panelAd = Ui<RectTransform>("MoreGamesPanel", sdk.transform).gameObject;
            moreGames.moreGameTransform = Ui<RectTransform>("MoreGamesContent", moreGames.panelAd.transform);
            moreGames.scrollBarHandleImage = Ui<Image>("ScrollHandle", moreGames.panelAd.transform);
            Ui<Button>("Close", moreGames.panelAd.transform).onClick.AddListener(moreGames.CloseAd);
            // Game 1 to Game 5 are built under the content transform. Each Play button calls its
            // own entry's OpenGame, and the entries enter listAdItem in build order.
            for (int i = 1; i <= 5; i++)
            {
                var game = Ui<MoreGameItem>("Game " + i, moreGames.moreGameTransform);
                game.imageBackground = Ui<Image>("Background", game.transform);
                game.imageIcon = Ui<Image>("Icon", game.transform);
                game.txtName = Ui<Text>("Name", game.transform);
                game.txtDesc = Ui<Text>("Description", game.transform);
                game.btPlay = Ui<Button>("Play", game.transform);
                game.btPlay.onClick.AddListener(game.OpenGame);
                game.textButton = Ui<Text>("Label", game.btPlay.transform);
                game.imageCoin = Ui<Image>("Coin", game.btPlay.transform);
                moreGames.listAdItem.Add(game);
            }
            moreGames.panelAd.SetActive(false);
        }

        /// <summary>A UI object (or, for a prefab's part, a prefab) under that parent, with that component.</summary>
        private static T Ui<T>(string name, Transform parent, bool prefab = false) where T : Component
        {
            var go = prefab ? GameObject.CreatePrefab(name, typeof(RectTransform)) : new GameObject(name, typeof(RectTransform));
            // The parent is set with worldPositionStays false, so the object keeps its local
            // values under the new parent.
            go.transform.SetParent(parent, false);
            // The object already has a RectTransform from its constructor, so Ui<RectTransform>
            // returns that one, as the Content and Dots calls rely on; any other type is added.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }
    }
}
