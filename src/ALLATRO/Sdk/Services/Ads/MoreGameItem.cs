/*
 * Shows one more-games entry: SetItem copies the ids, reward and coin sprite, requests the icon
 * and optional background through the manager's image loader and fills the texts. SetButton must
 * run after it, since it reads those fields. OpenGame hands the stored GetId to the manager's
 * ClickAd.
 */
using ALLATRO.Sdk.Services.Ads;
using UnityEngine;
using UnityEngine.UI;

namespace ALLATRO.Sdk.Services.Ads {
	public class MoreGameItem : MonoBehaviour {
		public Button btPlay;
		public Text textButton;
		public Image imageBackground;
		public Image imageIcon;
		public Image imageCoin;
		public Text txtName;
		public Text txtDesc;

		string adGetId;
		string bundleId;
		int reward;
		Sprite spriteCoin;

		MoreGameManager moreGameManager;

		public void SetItem(MoreGameData ad, Sprite spriteCoin, MoreGameManager moreGameManager) {
			adGetId = ad.GetId;
			this.moreGameManager = moreGameManager;
			this.spriteCoin = spriteCoin;
			reward = ad.Reward;
			bundleId = ad.BundleId;

			if(!string.IsNullOrEmpty(ad.BackgroundUrl)) {
				moreGameManager.imageLoader.GetImage(ad.BundleId, ad.BackgroundUrl, AdEnums.ImageType.MORE_GAME_BACKGROUND, imageBackground);
			}
			moreGameManager.imageLoader.GetImage(ad.BundleId, ad.IconUrl, AdEnums.ImageType.MORE_GAME_ICON, imageIcon);
			txtName.text = ad.Name;
			txtDesc.text = ad.Description;
		}

		public void SetButton() {
			// A reward above 0 that this bundle has not yet received shows the coin and amount,
			// right-aligned; otherwise the label reads OPEN or INSTALL by install state.
			if(reward > 0 && !AdHelper.IsReceivedReward(bundleId)) {
				imageCoin.gameObject.SetActive(true);
				imageCoin.sprite = spriteCoin;
				textButton.text = AdHelper.CreateMoneyText(reward);
				textButton.alignment = TextAnchor.MiddleRight;
			}
			else {
				imageCoin.gameObject.SetActive(false);
				textButton.alignment = TextAnchor.MiddleCenter;

				if(AdHelper.CheckInstall(bundleId)) {
					textButton.text = "OPEN";
				}
				else {
					textButton.text = "INSTALL";
				}
			}
		}

		public void OpenGame() {
			moreGameManager.ClickAd(adGetId);
		}
	}
}
