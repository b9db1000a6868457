using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// The banner ad at the top of the screen, shown until the player buys the removal of ads.
/// </summary>
public class AdmobController : MonoBehaviour
{
    public static AdmobController instance;

    /// <summary>
    /// True once ads are removed: read at start from the flag the store sets ("RemoveAds"), and set
    /// by the store when the player buys or restores the removal.
    /// </summary>
    public bool isAdsPurchased;

    private BannerView bannerView;

    void Awake()
    {
        instance = this;
        isAdsPurchased = PlayerPrefs.GetInt("RemoveAds", 0) == 1;
    }

    void Start()
    {
        if (!isAdsPurchased)
        {
            bannerView = new BannerView("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX", AdSize.SmartBanner, AdPosition.Top);
            bannerView.LoadAd(new AdRequest.Builder().Build());
        }
    }

    public void HideBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }
}
