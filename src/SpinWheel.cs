/*
 * Runs a prize wheel. SpinStart spends a spin from Constants.countSpin, SetAngleSelectItem picks a
 * weighted prize slot and the angle to turn, Update calls RunSpinWheel each frame while isRotate
 * is set, and CheckReward pays the prize once that angle is used up. A count of -1 means a free
 * spin, shown as FREE. At 0 the player is offered a video, and each ad reward from the
 * interstitial listener adds one spin. MenuEventListener.isClick stays true for the length of a
 * spin, which keeps SpinCancel from closing the wheel mid-spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using ALLATRO.Sdk.Services.Manager;
using GoogleMobileAds.Api;
public class SpinWheel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can reach the wheel; if more than one exists, the last to wake
    /// is kept.
    /// </summary>
    public static SpinWheel instance;
    public GameObject spinControl;
    public Transform handTrans;
    /// <summary>
    /// Prize slots, indexed by prize number minus one; a slot's local z angle is where the wheel
    /// aims, so it needs at least 12 entries.
    /// </summary>
    public Transform[] groupItem;
    public GameObject Item6;
    public GameObject disableButton;
    public GameObject popupClose;
    public Button btnSpinCenter;
    public GameObject bgHand;
    public GameObject hand;
    public Button closeGetPlanePop;
    public GameObject popupGetPlane;
    public GameObject popupNotiSpin;
    public GameObject popupOkStart;
    public GameObject blackSpin;
    public GameObject successEff;
    private Animator animCenter;
    /// <summary>
    /// Transform of spinControl, turned each frame by RunSpinWheel.
    /// </summary>
    private Transform trans;
    Vector3 euler;
    /// <summary>
    /// Degrees turned per frame; reset to 0 for each spin.
    /// </summary>
    private float speed;
    private int previousItem = 1;
    /// <summary>
    /// True from spin start until the remaining angle drops below zero; while set, SpinStart does
    /// nothing.
    /// </summary>
    public bool isRotate;
    bool isBackRotate;
    float randomItem;
    /// <summary>
    /// Prize number 1 to 12, picked by SetAngleSelectItem and read by CheckReward.
    /// </summary>
    int indexItem;
    float angle2Item;
    /// <summary>
    /// Degrees still to turn; lowered by speed each frame.
    /// </summary>
    float totalAngle;
    float counter;
    /// <summary>
    /// Thresholds on totalAngle: above part1 (two thirds of the start value) the wheel speeds up,
    /// and below part2 (one third) it slows.
    /// </summary>
    float part1;
    float part2;
    float part3;
    private void Awake()
    {
        instance = this;
        closeGetPlanePop.onClick.AddListener(ClosePopupGetPlane);
    }
    void Start()
    {
        animCenter = btnSpinCenter.gameObject.GetComponent<Animator>();
        trans = spinControl.GetComponent<Transform>();
        UpdateText();
        btnSpinCenter.onClick.AddListener(SpinStart);
        // The pointing-hand hint shows only on the first run; the flag is stored at once so later
        // opens skip it.
        if (PlayerPrefs.GetInt("ShowHand", 0) == 0)
        {
            popupClose.SetActive(true);
            bgHand.SetActive(true);
            hand.SetActive(true);
            PlayerPrefs.SetInt("ShowHand", 1);
        }
        DialogSocial.instance.ShowDialog("GET 1 TIMES SPIN EVERY 10 MINUTES");
        // Only the fourth callback is given; each reward it reports adds one spin through
        // OnAdReward.
        SdkManager.Instance.AdsManager.RegisterInterstitialListener(null,null,null, OnAdReward);
    }
    void ClosePopupGetPlane()
    {
        popupGetPlane.SetActive(false);
    }
    private void OnEnable()
    {
        MenuEventListener.instance.btnMarket.gameObject.SetActive(false);
    }
    /// <summary>
    /// Clears the input blocker and brings back the market button hidden in OnEnable.
    /// </summary>
    private void OnDisable()
    {
        disableButton.SetActive(false);
        MenuEventListener.instance.btnMarket.gameObject.SetActive(true);
    }
    public void UpdateText()
    {
        // Reloads the count from storage before showing it, so callers must save any change first.
        Constants.countSpin = Constants.GetCountSpin();
        MenuEventListener.instance.UpdateTextSpin();
        if (Constants.countSpin == -1)
        {
            MenuEventListener.instance.txtTurn.text = "FREE";
        }
        else
        {
            MenuEventListener.instance.txtTurn.text = Constants.countSpin + " TURN";
        }
    }
    public void ShowVideo()
    {
        // Picks interstitial 4 or 5 with equal odds.
        float randomAds = Random.value;
        if (randomAds < 0.5f)
            CheckIsLoadVideo(4);
        else
            CheckIsLoadVideo(5);
    }
    /// <summary>
    /// The input blocker is cleared either way; if no ad is loaded, the player only sees a message.
    /// </summary>
    private void CheckIsLoadVideo(int id)
    {
        if (SdkManager.Instance.AdsManager.IsInterstitialLoaded(id))
        {
            SdkManager.Instance.AdsManager.ShowInterstitial(id);
            disableButton.SetActive(false);
        }
        else
        {
            disableButton.SetActive(false);
            DialogSocial.instance.ShowDialog("FAILED TO LOAD VIDEO ! COME BACK LATER");
        }
    }
    void Update()
    {
        // The Space key starts a spin through the same guards as the button.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            SpinStart();
        }
        if (isRotate)
        {
            RunSpinWheel();
        }
    }
    /// <summary>
    /// Nine prizes get 10.8% each (1 to 5, 10, 7, 12 and 11, together 97.2%), prize 6 gets 0.8%,
    /// and prizes 8 and 9 get 1% each. For example, a roll of 0.6 falls in [0.54, 0.648) and picks
    /// 10.
    /// </summary>
    void SetAngleSelectItem()
    {
        randomItem = Random.value;
        if (randomItem < 0.108f)
        {
            indexItem = 1;
        }
        else if (randomItem < 0.216f)
        {
            indexItem = 2;
        }
        else if (randomItem < 0.324f)
        {
            indexItem = 3;
        }
        else if (randomItem < 0.432f)
        {
            indexItem = 4;
        }
        else if (randomItem < 0.54f)
        {
            indexItem = 5;
        }
        else if (randomItem < 0.648f)
        {
            indexItem = 10;
        }
        else if (randomItem < 0.756f)
        {
            indexItem = 7;
        }
        else if (randomItem < 0.864f)
        {
            indexItem = 12;
        }
        else if (randomItem < 0.972f)
        {
            indexItem = 11;
        }
        else if (randomItem < 0.98f)
        {
            indexItem = 6;
        }
        else if (randomItem < 0.99f)
        {
            indexItem = 8;
        }
        else
        {
            indexItem = 9;
        }
        // Resets the wheel to zero so each turn starts from a known angle.
        spinControl.transform.localEulerAngles = new Vector3(0, 0, 0);
        angle2Item = groupItem[indexItem-1].localEulerAngles.z;
        // 2880 is eight full turns, plus the slot's angle. With a slot at 90 the total is 2970,
        // part1 is 1980 and part2 is 990.
        totalAngle = 2880f + angle2Item;
        speed = 0;
        previousItem = indexItem;
        part1 = totalAngle * 2 / 3;
        part2 = totalAngle / 3;
    }
    public void SpinStart()
    {
        if (!isRotate)
        {
            // Any nonzero count allows a spin: -1 is a free spin and becomes 0, and a positive
            // count drops by one.
            if (Constants.countSpin != 0)
            {
                hand.SetActive(false);
                bgHand.SetActive(false);
                animCenter.SetBool("isSpinning", true);
                disableButton.SetActive(true);
                SetAngleSelectItem();
                if (Constants.countSpin == -1)
                {
                    Constants.countSpin = 0;
                }
                else
                {
                    Constants.countSpin--;
                }
                MenuEventListener.instance.isClick = true;
                // Saved before UpdateText, which reads the count back from storage.
                Constants.SetCountSpin(Constants.countSpin);
                UpdateText();
                blackSpin.SetActive(true);
                isRotate = true;

            }
            else
            {
                // With no spins left, the player is offered a video for one spin instead.
                bgHand.SetActive(false);
                PopupManager.instance.ShowPopup("MESSAGE", "DO YOU WANT WATCH VIDEO TO RECEIVE 1 SPIN", TYPE_POPUP.WATCH_VIDEO);
            }
        }
    }
    public void SpinCancel()
    {
        // isClick is true while a spin runs, so the wheel can't be closed until it stops.
        if(!MenuEventListener.instance.isClick)
        {
            MenuEventListener.instance.luckyWheel.SetActive(false);
            MenuEventListener.instance.itemShop.gameObject.SetActive(true);
            MenuEventListener.instance.isShowSpin = false;
            gameObject.SetActive(false);
            MenuEventListener.instance.LastCanvas.SetActive(true);
            MenuEventListener.instance.showCanvas.SetActive(true);
            MenuEventListener.instance.panelTurn.SetActive(false);
        }
    }
    /// <summary>
    /// Runs once per frame with no time scaling, so a spin's length depends on frame rate. Tracing
    /// a totalAngle of 2970: speed climbs 0.04 a frame through the first 990 degrees, reaching
    /// about 8.9 after some 222 frames. It then holds steady down to 990, drops 0.04 a frame after
    /// that, and drops only 0.015 a frame below 100. The wheel turns the negative way and stops
    /// once totalAngle falls below zero, so the last step can pass the slot by part of a frame's
    /// speed.
    /// </summary>
    void RunSpinWheel()
    {       
        if (totalAngle >= 0)
        {
            if (totalAngle >= part1)
            {
                speed += 0.04f;
            }
            else if (totalAngle < part2 && totalAngle >= 100)
            {
                speed -= 0.04f;
            }
            else if (totalAngle < 100)
            {
                speed -= 0.015f;
            }
            euler.Set(0f, 0f, speed);
            trans.localEulerAngles -= euler;
            totalAngle -= speed;
        }
        else
        {
            // The prize is paid and the blocker and isClick are cleared in the frame the turn
            // ends; clearing isRotate then lets the next spin start.
            CheckReward();
            disableButton.SetActive(false);
            MenuEventListener.instance.isClick = false;
            isRotate = false;
        }
    }
    /// <summary>
    /// Grants the prize for indexItem. Coins, crystals and energy are saved right after they are
    /// added, and item counts are written back through their Set calls.
    /// </summary>
    void CheckReward()
    {
        switch(indexItem)
        {
            case 1:
                Constants.AddCoin(200);
                Constants.SaveCoin();
                DialogSocial.instance.ShowDialog("200 GOLD RECEIVED !");
                successEff.SetActive(true);
                break;
            case 2:
                Constants.isX2Coin = true;
                // Adds 3600 to the stored double-gold time, shown to the player as one hour.
                Constants.currentTimeX2Coin += 3600;
                Constants.SetTimeX2Coin(Constants.currentTimeX2Coin);
                DialogSocial.instance.ShowDialog("1H X2 GOLD RECEIVED !");
                successEff.SetActive(true);
                break;
            case 3:
                Constants.totalSupportClick.Value += 2;
                Constants.SetSupport(Constants.totalSupportClick);
                DialogSocial.instance.ShowDialog("2 GALACTIC CREWS RECEIVED !");
                break;
            case 4:
                Constants.totalShieldClick.Value += 2;
                Constants.SetShield(Constants.totalShieldClick);
                DialogSocial.instance.ShowDialog("2 SHIELDS RECEIVED !");
                break;
            case 5:
                Constants.totalRocketClick.Value += 2;
                Constants.SetRocket(Constants.totalRocketClick);
                DialogSocial.instance.ShowDialog("2 MISSILES RECEIVED !");
                break;
            case 6:
                // Random.Range with ints excludes 12, so one of planes 0 to 11 gets 30 cards.
                int random = Random.Range(0, 12);
                int countCard = Constants.GetCardCollectPlane(random) + 30;
                Constants.SetCardCollectPlane(random, countCard);
                MenuEventListener.instance.CheckItemContent();
                DialogSocial.instance.ShowDialog("30 " + LoadJsonUpgrade.instance.namePlane[random] + " CARDS RECEIVED !");
                break;
            case 7:
                Constants.AddCoin(500);
                Constants.SaveCoin();
                DialogSocial.instance.ShowDialog("500 GOLD RECEIVED !");
                break;
            case 8:
                Constants.AddCoin(15000);
                Constants.SaveCoin();
                DialogSocial.instance.ShowDialog("15.000 GOLD RECEIVED !");
                break;
            case 9:
                Constants.AddCrystal(100);
                Constants.SaveCrystal();
                DialogSocial.instance.ShowDialog("100 CRYSTAL RECEIVED !");
                break;
            case 10:
                Constants.AddEnergy(15);
                Constants.SaveEnergy();
                DialogSocial.instance.ShowDialog("15 ENERGIES RECEIVED !");
                break;
            case 11:
                // Prize 11 gives nothing.
                DialogSocial.instance.ShowDialog("SORRY ! GOOD LUCK NEXT TIME !");
                break;
            case 12:
                Constants.AddCrystal(2);
                Constants.SaveCrystal();
                DialogSocial.instance.ShowDialog("2 CRYSTALS RECEIVED !");
                successEff.SetActive(true);
                break;
        }
        // Refreshes the menu text and stops the center button's spinning animation, whatever the
        // prize.
        MenuEventListener.instance.UpdateText();
        MenuEventListener.instance.UpdateTxtCounter(0);
        animCenter.SetBool("isSpinning", false);
    }
    public void ClickIgnore()
    {
        popupNotiSpin.SetActive(false);
    }
    /// <summary>
    /// Starts a spin from the confirm popup. Unlike SpinStart it makes no count check and lowers
    /// only a positive count; -1 and 0 are saved unchanged.
    /// </summary>
    public void ClickOkStart()
    {
        if (Constants.countSpin > 0)
        {
            Constants.countSpin--;
        }
        Constants.SetCountSpin(Constants.countSpin);
        UpdateText();
        SetAngleSelectItem();
        isRotate = true;
        blackSpin.SetActive(true);
        popupOkStart.SetActive(false);
    }
    /// <summary>
    /// Adds one spin per reward, saves it, and shows the notice a second later.
    /// </summary>
    void OnAdReward(int reward)
    {
        Debug.Log("OnAdReward " + reward);
        Constants.countSpin++;
        Constants.SetCountSpin(Constants.countSpin);
        UpdateText();
        StartCoroutine(ShowNotice());
    }

    IEnumerator ShowNotice()
    {
        yield return new WaitForSeconds(1f);
        DialogSocial.instance.ShowDialog("1 Spin received !");
    }
}
