using GoogleMobileAds.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Splash flow: request an interstitial at start, try to show it after two seconds, and load the
/// Lobby scene after the ad closes, fails to load, or was not ready.
/// </summary>
public class SplashScreen : MonoBehaviour
{
    AsyncOperation async;
    string SCENE = "Lobby";
    public GameObject spineLoading;
    Animator anim;
    public GameObject cameraA;
    public GameObject canvasLoad;
    public Text progress;
    bool isActiveAnim;
    int random;
    private InterstitialAd interstitial;
    WaitForSeconds waitStart;

    // Use this for initialization
    void Start()
    {
        // Requested before the two second wait in ShowAds, so the ad has that long to load.
        RequestInterstitial();
        waitStart = new WaitForSeconds(1f);
        isActiveAnim = false;
        progress.text = "LOADING";
        anim = spineLoading.GetComponent<Animator>();
        canvasLoad.SetActive(true);
        cameraA.SetActive(true);
        spineLoading.SetActive(true);
        StartCoroutine(ShowAds());        
    }

    IEnumerator Loading()
    {
        // A failed ad request and the two second wait may both get here; the Lobby loads once.
        if (async != null)
        {
            yield break;
        }
        async = SceneManager.LoadSceneAsync(SCENE);
        yield return async;
    }

    IEnumerator ShowAds()
    {
        yield return new WaitForSeconds(2f);
        LoadAds();
    }

    // Update is called once per frame
    void Update()
    {
        // The finish animation starts only once. isActiveAnim stops it repeating on later frames.
        if (async != null && async.progress >= 1)
        {
            if (!isActiveAnim)
            {
                anim.SetBool("isLoadCompleted", true);
                StartCoroutine(Wait());
                isActiveAnim = true;
            }
        }
    }

    IEnumerator Wait()
    {
        // The loading canvas and camera are hidden one second after the finish animation starts.
        yield return waitStart;
        canvasLoad.SetActive(false);
        cameraA.SetActive(false);
    }

    void LoadAds()
    {
        // If the ad is not ready yet, the Lobby loads without it.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            StartCoroutine(Loading());
        }
    }

    AdRequest createAdRequest()
    {
        return new AdRequest.Builder().Build();
    }

    private void RequestInterstitial()
    {
        string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(adUnitId);
        // Called when an ad request has successfully loaded.
        this.interstitial.OnAdLoaded += HandleInterstitialLoaded;
        // Called when an ad request failed to load.
        this.interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        // Called when an ad is shown.
        this.interstitial.OnAdOpening += HandleInterstitialOpened;
        // Called when the ad is closed.
        this.interstitial.OnAdClosed += HandleInterstitialClosed;
        // Called when the ad click caused the user to leave the application.
        this.interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
        // Load the interstitial with the request.
        this.interstitial.LoadAd(createAdRequest());
    }


    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLoaded event received.");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleInterstitialFailedToLoad event received with message: " + args.Message);
        // A failed ad request still leads to the Lobby.
        StartCoroutine(Loading());
    }

    public void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOpened event received");
    }

    void HandleInterstitialClosing(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosing event received");
    }

    public void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosed event received");
        // When the ad was shown, the Lobby loads only after the player closes it.
        StartCoroutine(Loading());
    }

    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
    }
}
