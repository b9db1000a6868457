/*
 * Drives AdMob ads: one shared rewarded-video object, an interstitial, and banner and
 * native-express views built on request. Start attaches handlers to the rewarded-video events,
 * then loads a rewarded video and an interstitial. Update checks every ten seconds and reloads the
 * rewarded video whenever none is loaded. Every rewarded load goes through
 * RequestRewardBasedVideo, which asks for a load only when adsInfoList has an entry for the
 * requested type. When a reward arrives, the shared static Constants.TypeTabTop decides what is
 * granted and, one second later, which popup appears. The interstitial reloads itself after it
 * closes or fails to load.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;

public class GoogleMobileAdsDemoScript : Singleton<GoogleMobileAdsDemoScript>
{

	private BannerView bannerView;
	private InterstitialAd interstitial;

	/// <summary>
	/// Looked up by GetAdsInfo; a rewarded type with no entry here never causes a load request.
	/// </summary>
	public List<AdsInfo> adsInfoList;

	public Dictionary<RewardedAdsType, RewardBasedVideoAd> rewardedAdsList;
	/// <summary>
	/// Taken from RewardBasedVideoAd.Instance; all rewarded types load into and show from this one
	/// object, so the type only decides whether a load is requested.
	/// </summary>
	public RewardBasedVideoAd rewardedAds;

	private RewardedAdsType curAdsType;
	private float deltaTime;

	public static string OutputMessage
	{
		set { outputMessage = value; }
	}

	private static string outputMessage = string.Empty;

    void Start()
    {
		// Handlers are attached before the first LoadAd so that the result of the initial request
		// reaches them.
		rewardedAds = RewardBasedVideoAd.Instance;

		// Called when an ad request has successfully loaded.
		rewardedAds.OnAdLoaded += HandleRewardBasedVideoLoaded;
		// Called when an ad request failed to load.
		rewardedAds.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
		// Called when an ad is shown.
		rewardedAds.OnAdOpening += HandleRewardBasedVideoOpened;
		// Called when the ad starts to play.
		rewardedAds.OnAdStarted += HandleRewardBasedVideoStarted;
		// Called when the user should be rewarded for watching a video.
		rewardedAds.OnAdRewarded += HandleRewardBasedVideoRewarded;
		// Called when the ad is closed.
		rewardedAds.OnAdClosed += HandleRewardBasedVideoClosed;
		// Called when the ad click caused the user to leave the application.
		rewardedAds.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
		// This first load happens only if adsInfoList holds an ENERGY entry.
		RequestRewardBasedVideo(rewardedAds, RewardedAdsType.ENERGY);
        RequestInterstitial();
    }
	
	/// <summary>
	/// Seconds between checks for an unloaded rewarded video.
	/// </summary>
	private const float RELOAD_REWARDED_ADS_TIME = 10f;
	float time;
    // Update is called once per frame
    void Update()
    {
		// When the counter reaches the interval it restarts at zero rather than subtracting, so a
		// total of 10.3 s drops the extra 0.3 s.
		time += Time.deltaTime;
		if (time >= RELOAD_REWARDED_ADS_TIME) {
			time = 0f;
			CheckReloadAds ();
		}
    }

    /// <summary>
    /// Builds a smart banner anchored at the top of the screen, wires the banner handlers and
    /// starts loading it.
    /// </summary>
    private void RequestBanner()
    {
        string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

        // Create a smart banner at the top of the screen.
        this.bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);
        // Register for ad events.
        this.bannerView.OnAdLoaded += this.HandleAdLoaded;
        this.bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
        this.bannerView.OnAdOpening += this.HandleAdOpened;
        this.bannerView.OnAdClosed += this.HandleAdClosed;
        this.bannerView.OnAdLeavingApplication += this.HandleAdLeftApplication;
        // Load a banner ad.
        this.bannerView.LoadAd(createAdRequest());
    }
    
    /// <summary>
    /// Creates the interstitial and starts its first load; later reloads reuse this same object
    /// from the failed and closed handlers.
    /// </summary>
    private void RequestInterstitial()
    {
        string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(adUnitId);

        // Register for ad events.
        this.interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
        this.interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
        this.interstitial.OnAdOpening += this.HandleInterstitialOpened;
        this.interstitial.OnAdClosed += this.HandleInterstitialClosed;
        this.interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;


        // Load an interstitial ad.
        this.interstitial.LoadAd(createAdRequest());

    }
    
    // Create an ad request.
    private AdRequest createAdRequest()
    {
        // Each request is built with no extra targeting or settings.
        return new AdRequest.Builder()
            .Build();
    }

    /// <summary>
    /// Loads only if adsInfoList has a SAVEME entry.
    /// </summary>
    public void RequestAdsSaveMe()
    {
		RequestRewardBasedVideo(rewardedAds,RewardedAdsType.SAVEME);
    }

	/// <summary>
	/// The type only gates the request; the unit id is the same for every type and the loaded video
	/// carries no type, so the reward granted later depends on Constants.TypeTabTop, not on the
	/// type passed here.
	/// </summary>
	public void RequestRewardBasedVideo(RewardBasedVideoAd rewardVideoAds,RewardedAdsType adsType)
	{
		AdsInfo adsInfo = GetAdsInfo (adsType);
		if (adsInfo != null) {
			string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
			rewardVideoAds.LoadAd (createAdRequest (), adUnitId);
		}
	}
    
    /// <summary>
    /// Shows only a fully loaded interstitial; otherwise it logs and requests no new load.
    /// </summary>
    public void ShowInterstitial()
    {
		if (this.interstitial.IsLoaded ()) {
			this.interstitial.Show();
		} else {
			print("Interstitial is not ready yet.");
		}
    }
	/// <summary>
	/// Returns the first entry with a matching type, or null when none matches.
	/// </summary>
	AdsInfo GetAdsInfo(RewardedAdsType adsType)
	{
		return adsInfoList.Find (x => x.type == adsType);
	}
	/// <summary>
	/// With no loaded video, the fallback is the spaceship-repair popup in menu watch-video mode,
	/// else a loading dialog on the SKIP_UPGRADE tab; any other state does nothing.
	/// </summary>
	public void ShowRewardBasedVideo()
	{
		if (rewardedAds.IsLoaded ()) {
			rewardedAds.Show ();
			RecommendControl.instance.ShowVideoButton (false);
		} else if (MenuEventListener.instance.isWatchVideo) {
			UIListItem.instance.popupSuccess.SetActive (true);
			UIListItem.instance.txtSuccessContent.text = "Spaceship is repairing ! Come back later";
		} else if (Constants.TypeTabTop == RewardedAdsType.SKIP_UPGRADE) {
			DialogSocial.instance.ShowDialog("Video Ad is Loading... ");
		}
	}

	#region Native Ads
	private NativeExpressAdView nativeExpressAdView;

	/// <summary>
	/// Size and position come from reference values scaled by CalculateSize, with the size held to
	/// at least 280 x 80; the view is hidden right after LoadAd, so it stays invisible until
	/// ShowNativeAds.
	/// </summary>
	public void RequestNativeExpressAdView()
	{
		// Set unit id
		string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

		// Create adViews
		// 410 x 117
		int sizeX = CalculateSize(410f) > 280 ? CalculateSize(410f) : 280;
		// Example: on a 320-wide screen at 160 dpi, CalculateSize(117) is 117 * 1 * 320/480 = 78,
		// which is below 80, so 80 is used.
		int sizeY = CalculateSize(117f) > 80 ? CalculateSize(117f) : 80;

		// 33.5 492.5
		int posX = CalculateSize(33.5f);
		// The position is scaled the same way as the size, so the view keeps its place relative to
		// the 480-wide layout.
		int posY = CalculateSize(492.5f);
		nativeExpressAdView = new NativeExpressAdView(adUnitId, new AdSize(sizeX, sizeY), posX, posY);

		// Register for ad events.
		this.nativeExpressAdView.OnAdLoaded += HandleOnAdLoaded;
		this.nativeExpressAdView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
		this.nativeExpressAdView.OnAdOpening += HandleOnAdOpened;
		this.nativeExpressAdView.OnAdClosed += HandleOnAdClosed;
		this.nativeExpressAdView.OnAdLeavingApplication += HandleOnAdLeavingApplication;

		// Load ad
		nativeExpressAdView.LoadAd(new AdRequest.Builder().Build());
		nativeExpressAdView.Hide();
	}

	public void ShowNativeAds()
	{
		// Nothing is shown once AdmobController.instance.isAdsPurchased is set.
		if (AdmobController.instance.isAdsPurchased) {
			return;
		}
		nativeExpressAdView.Show ();
	}

	public void HideNativeAds()
	{
	}

	/// <summary>
	/// After this, RequestNativeExpressAdView must run again before ShowNativeAds.
	/// </summary>
	public void CleanNativeAds()
	{
		nativeExpressAdView.Destroy ();
		nativeExpressAdView = null;
	}

	public void HandleOnAdLoaded(object sender, EventArgs args)
	{
		print("Ad loaded");
	}

	public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("Ad failed to load: " + args.Message);
	}

	public void HandleOnAdOpened(object sender, EventArgs args)
	{
		print("Ad Opening");
	}

	public void HandleOnAdClosed(object sender, EventArgs args)
	{
		print("Ad Closed");
	}

	public void HandleOnAdLeavingApplication(object sender, EventArgs args)
	{
		print("Ad Leaving Ads");
	}

	/// <summary>
	/// Maps a value from a 480-wide reference layout to device units: 160/dpi turns pixels into dp,
	/// and Screen.width/480 scales to the screen width. Example: 480 wide at 320 dpi gives
	/// CalculateSize(410) = 410 * 0.5 * 1 = 205.
	/// </summary>
	private int CalculateSize(float pixelValue)
	{
		// One inch = 160 dp;
		float dp = 160 / Screen.dpi;
		float canvasPoint = Screen.width / 480f;

		return Mathf.RoundToInt(pixelValue * dp * canvasPoint);
	}

	#endregion

	#region Banner callback handlers
	
	public void HandleAdLoaded(object sender, EventArgs args)
	{
		print("HandleAdLoaded event received.");
	}
	
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleFailedToReceiveAd event received with message: " + args.Message);
	}
	
	public void HandleAdOpened(object sender, EventArgs args)
	{
		print("HandleAdOpened event received");
	}
	
	void HandleAdClosing(object sender, EventArgs args)
	{
		print("HandleAdClosing event received");
	}
	
	public void HandleAdClosed(object sender, EventArgs args)
	{
		print("HandleAdClosed event received");
	}
	
	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
		print("HandleAdLeftApplication event received");
	}
	
	#endregion
	
	#region Interstitial callback handlers
	
	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		print("HandleInterstitialLoaded event received.");
	}
	
	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
		// Retries at once by reloading the same interstitial with a fresh request, with no delay
		// between attempts.
		this.interstitial.LoadAd(createAdRequest());
	}
	
	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
		print("HandleInterstitialOpened event received");
	}
	
	void HandleInterstitialClosing(object sender, EventArgs args)
	{
		print("HandleInterstitialClosing event received");
	}
	
	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		print("HandleInterstitialClosed event received");
		// Reloads after closing so the next ShowInterstitial finds an ad ready.
		this.interstitial.LoadAd(createAdRequest());
	}
	
	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		print("HandleInterstitialLeftApplication event received");
	}
	
	#endregion
	
	#region RewardBasedVideo callback handlers
	
	public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
	{
	}
	
	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
	}
	
	/// <summary>
	/// The next video starts loading as soon as one opens: SAVEME while a gameplay listener exists,
	/// and SPACE or ENERGY on the menu depending on watch-video mode; if both listeners exist, both
	/// requests are made.
	/// </summary>
	public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
	{
		if (GamePlayEventListener.instance != null) {
			RequestRewardBasedVideo(rewardedAds,RewardedAdsType.SAVEME);
		}
		if (MenuEventListener.instance != null) {
			if (MenuEventListener.instance.isWatchVideo) {
				RequestRewardBasedVideo(rewardedAds,RewardedAdsType.SPACE);
			} else {
				RequestRewardBasedVideo(rewardedAds,RewardedAdsType.ENERGY);
			}
		}
	}
	
	public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
	{
	}
	
	/// <summary>
	/// Repeats the reload choice made on opening, and sets Constants.isReduce10Percent on every
	/// close, whether or not a reward was earned.
	/// </summary>
	public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{
		if (GamePlayEventListener.instance != null) {
			RequestRewardBasedVideo(rewardedAds,RewardedAdsType.SAVEME);
		}
		Constants.isReduce10Percent = true;
		if (MenuEventListener.instance != null) 
		{
			// Menu cost labels are refreshed only while the menu listener exists.
			UIListItem.instance.ShowReduce10();
			UIListItem.instance.SetCost();
			if (MenuEventListener.instance.isWatchVideo) {
				RequestRewardBasedVideo(rewardedAds,RewardedAdsType.SPACE);
			} else {
				RequestRewardBasedVideo(rewardedAds,RewardedAdsType.ENERGY);
			}
		}
	}

	/// <summary>
	/// The reward follows Constants.TypeTabTop, not args. The popup coroutine starts first but
	/// waits one second, so the balances below are already updated when it shows.
	/// </summary>
	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		StartCoroutine (ShowRewardedPopUp());

		string type = args.Type;
		int amount = (int)args.Amount;

		// There is no menu listener during gameplay; the reward then follows the tab alone.
		if ((MenuEventListener.instance != null && MenuEventListener.instance.isWatchVideo && Constants.TypeTabTop == RewardedAdsType.SPACE)) {
			// SPACE unlocks only in menu watch-video mode; SPACE outside that mode matches no
			// branch and grants nothing.
			Constants.SetLockPlane(1,1);
		} else if (Constants.TypeTabTop == RewardedAdsType.SPIN) {
			// The new count is saved before the wheel label is refreshed.
			Constants.countSpin ++;
			Constants.SetCountSpin (Constants.countSpin);
			SpinWheel.instance.UpdateText ();
		} else if (Constants.TypeTabTop == RewardedAdsType.ENERGY) {
			// ENERGY, GOLD and CRYSTAL grant the fixed amounts 5, 100 and 1, each saved at once;
			// the popup texts in ShowRewardedPopUp repeat these numbers.
			Constants.AddEnergy (5);
			Constants.SaveEnergy ();
			MenuEventListener.instance.UpdateText ();
		} else if (Constants.TypeTabTop == RewardedAdsType.GOLD) {
			Constants.AddCoin (100);
			Constants.SaveCoin ();
			MenuEventListener.instance.UpdateText ();
		} else if (Constants.TypeTabTop == RewardedAdsType.CRYSTAL) {
			Constants.AddCrystal (1);
			Constants.SaveCrystal ();
			MenuEventListener.instance.UpdateText ();
		} 

		else if (Constants.TypeTabTop == RewardedAdsType.ENERGY_ENOUGH) {	
			// The ENOUGH types grant amounts read from SocialController at reward time and refresh
			// no labels here; ShowRewardedPopUp does that.
			Constants.AddEnergy (SocialController.instance.energyEnough);
			Constants.SaveEnergy ();
		} else if (Constants.TypeTabTop == RewardedAdsType.GOLD_ENOUGH) {	
			Constants.AddCoin (SocialController.instance.goldEnough);
			Constants.SaveCoin ();
		} else if (Constants.TypeTabTop == RewardedAdsType.CRYSTAL_ENOUGH) {
			Constants.AddCrystal (SocialController.instance.crystalEnough);
			Constants.SaveCrystal ();
		}
	}

	/// <summary>
	/// Picks the message through the same TypeTabTop branches; SKIP_UPGRADE has no branch in the
	/// reward handler, so its upgrade is completed only here.
	/// </summary>
	IEnumerator ShowRewardedPopUp()
	{
		yield return new WaitForSeconds(1f);

		if ((MenuEventListener.instance != null && MenuEventListener.instance.isWatchVideo && Constants.TypeTabTop == RewardedAdsType.SPACE)) {
			MenuEventListener.instance.CheckActive();
			MenuEventListener.instance.txtNotiLock.text = "Unlock successful !"; 
			MenuEventListener.instance.txtNotiLock.color = new Color (247f, 255f, 0f, 1f);
			MenuEventListener.instance.popupNotiLock.SetActive(true);
		} else if (Constants.TypeTabTop == RewardedAdsType.ENERGY) {
			MenuEventListener.instance.txtNotiLock.text = "5 energies received !"; 
			MenuEventListener.instance.txtNotiLock.color = new Color (247f, 255f, 0f, 1f);
			MenuEventListener.instance.popupNotiLock.SetActive(true);
		} else if (Constants.TypeTabTop == RewardedAdsType.GOLD) {
			MenuEventListener.instance.txtNotiLock.text = "100 gold received !"; 
			MenuEventListener.instance.txtNotiLock.color = new Color (247f, 255f, 0f, 1f);
			MenuEventListener.instance.popupNotiLock.SetActive(true);
		} else if (Constants.TypeTabTop == RewardedAdsType.CRYSTAL) {
			MenuEventListener.instance.txtNotiLock.text = "1 crystal received !"; 
			MenuEventListener.instance.txtNotiLock.color = new Color (247f, 255f, 0f, 1f);
			MenuEventListener.instance.popupNotiLock.SetActive(true);
		}
		else if (Constants.TypeTabTop == RewardedAdsType.SPIN) {
			DialogSocial.instance.ShowDialog("1 Spin received !");
		} 
		else if (Constants.TypeTabTop == RewardedAdsType.SKIP_UPGRADE) {
			UIUpgradeControl.instance.UpgradeSuccessful ();
			if (MenuEventListener.instance != null) {
				MenuEventListener.instance.StartCoroutine(MenuEventListener.instance.WaitHideEff());
			}
		}

		else if (Constants.TypeTabTop == RewardedAdsType.ENERGY_ENOUGH) {	
			if (SelectLevelControl.instance != null) {
				SelectLevelControl.instance.UpdateText ();
			}
			// The dialog shows when time runs at normal speed or a win or lose popup is active;
			// because of short-circuiting, GamePlayEventListener is read only when timeScale is
			// not 1.
			if (Time.timeScale == 1 || GamePlayEventListener.instance.winPopup.activeInHierarchy || GamePlayEventListener.instance.losePopup.activeInHierarchy) {
				DialogSocial.instance.ShowDialog("Receive " + SocialController.instance.energyEnough + " energies successful!");
			}
		}
		else if (Constants.TypeTabTop == RewardedAdsType.GOLD_ENOUGH) {
			MenuEventListener.instance.UpdateText ();
			DialogSocial.instance.ShowDialog("Receive " + SocialController.instance.goldEnough + " gold successful!");
		}
		else if (Constants.TypeTabTop == RewardedAdsType.CRYSTAL_ENOUGH) {
			MenuEventListener.instance.UpdateText ();
			DialogSocial.instance.ShowDialog("Receive " + SocialController.instance.crystalEnough + " crystals successful!");
		}
	}


	/// <summary>
	/// Runs every ten seconds from Update and reloads only as ENERGY, so it requests nothing when
	/// adsInfoList lacks an ENERGY entry.
	/// </summary>
	void CheckReloadAds()
	{
		if (!rewardedAds.IsLoaded())
		{
			RequestRewardBasedVideo(rewardedAds,RewardedAdsType.ENERGY);
		}

	}

	public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
	{
	}
	
	#endregion
}
