using UnityEngine;
using UnityEngine.UI;

namespace ALLATRO.Sdk.Services.Ads
{
    /// <summary>
    /// One slide of the full-screen popup: the ad image, and the coin with the reward while the
    /// reward is still to be had.
    /// </summary>
    public class SlideItem : MonoBehaviour
    {
        public Image imageAd;
        public Image imageCoin;
        public Text textReward;

        public void SetItem(string bundleId, Sprite adSprite, Sprite coinSprite, int reward)
        {
            imageAd.sprite = adSprite;
            // As MoreGameItem.SetButton: a bundle pays once, so its coin goes once it has paid.
            if (reward > 0 && !AdHelper.IsReceivedReward(bundleId))
            {
                imageCoin.gameObject.SetActive(true);
                imageCoin.sprite = coinSprite;
                textReward.text = AdHelper.CreateMoneyText(reward);
            }
            else
            {
                imageCoin.gameObject.SetActive(false);
                textReward.text = string.Empty;
            }
        }
    }
}
