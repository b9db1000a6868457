using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lobby's main menu: the gold, crystal, energy and spin labels, the shown plane
/// (Constants.currentPlane), and the buttons and panels that the lucky wheel, the rank screen, VIP
/// and the tutorials reach. instance is the menu while it is shown, and null while the level
/// select is shown in its place.
/// </summary>
public class MenuEventListener : MonoBehaviour
{
    public static MenuEventListener instance;

    public Text txtGold;
    public Text txtCrystal;
    public Text txtEnergy;
    /// <summary>
    /// Countdown to the next energy, shown while energy is below 100.
    /// </summary>
    public Text txtCounter;
    /// <summary>
    /// Spins left, on the lucky wheel button.
    /// </summary>
    public Text txtSpin;
    /// <summary>
    /// Spins left, on the lucky wheel screen.
    /// </summary>
    public Text txtTurn;
    public Text timeCountVip;

    //The shown plane
    public GameObject lockPlane;
    public Text txtLevelPlane;
    public Text txtCardPlane;

    //Lucky wheel
    public GameObject luckyWheel;
    public GameObject panelTurn;
    public GameObject LastCanvas;
    public GameObject showCanvas;
    public Button btnMarket;
    public Button itemShop;
    /// <summary>
    /// True while the wheel turns, so the wheel cannot be closed.
    /// </summary>
    public bool isClick;
    public bool isShowSpin;

    /// <summary>
    /// The chest panel.
    /// </summary>
    public GameObject panelBox;

    //Obj tut 2
    public Button btnInfo;
    public GameObject tabMissile;
    public GameObject btnUpgradeItem;
    public GameObject btnCloseInfo;
    public Button fight;
    //Obj tut 3
    public Button upgrade;
    public GameObject btnUpgradeGold;
    public Button back;
    //Obj tut box
    public GameObject btnBox;
    public GameObject btnOpenBoxFree;
    public GameObject btnOpenBoxFree2;
    public GameObject btnAcceptBox;
    public GameObject btnCloseBox;
    public GameObject cardRewardBox;

    //Store and rewarded videos
    /// <summary>
    /// The popup that tells the shown plane's unlock result.
    /// </summary>
    public GameObject popupNotiLock;
    public Text txtNotiLock;
    /// <summary>
    /// True while the player is offered a video that unlocks plane 2 (RewardedAdsType.SPACE).
    /// </summary>
    public bool isWatchVideo;
    /// <summary>
    /// The effect of a finished plane upgrade.
    /// </summary>
    public GameObject effUpgrade;

    void OnEnable()
    {
        instance = this;
    }

    /// <summary>
    /// Runs after PlayerPrefController's Start has added the energy of the time the game was closed.
    /// </summary>
    void Start()
    {
        UpdateText();
        Constants.countSpin = Constants.GetCountSpin();
        UpdateTextSpin();
        CheckActive();
        StartCoroutine(StartTutorial());
    }

    /// <summary>
    /// Waits a frame, as TutorialController sets instance in its Start, then shows the first step
    /// of the tutorial that CheckTutorial raises.
    /// </summary>
    IEnumerator StartTutorial()
    {
        yield return null;
        if (TutorialController.instance.CheckTutorial())
        {
            UITutorialController.instance.GetObjectTutorial();
            TutorialController.instance.NextStep();
        }
    }

    /// <summary>
    /// The buttons that the item upgrade tutorial lifts on the menu, after their own work: its next
    /// step. Each step method does nothing while its tutorial is not active.
    /// </summary>
    public void ClickTutorialLevel3()
    {
        TutorialController.instance.CheckTutorialLevel3();
    }

    /// <summary>
    /// The buttons that the plane upgrade tutorial lifts on the menu: its next step.
    /// </summary>
    public void ClickTutorialLevel4()
    {
        TutorialController.instance.CheckTutorialLevel4();
    }

    /// <summary>
    /// The chest panel's buttons that the chest tutorial lifts: its next step.
    /// </summary>
    public void ClickTutorialBox()
    {
        TutorialController.instance.CheckTutorialOpenBox();
    }

    /// <summary>
    /// The fight button, before the level select shows: the upgrade tutorials' step that leaves
    /// the menu. The level select then shows the step it owns.
    /// </summary>
    public void ClickFight()
    {
        TutorialController.instance.CheckTutorialLevel3();
        TutorialController.instance.CheckTutorialLevel4();
    }

    void OnDisable()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void UpdateText()
    {
        txtGold.text = Constants.lastCoin.Value.ToString();
        txtCrystal.text = Constants.lastCrystal.Value.ToString();
        txtEnergy.text = Constants.energyToPlay.Value.ToString();
    }

    public void UpdateTextSpin()
    {
        txtSpin.text = Constants.countSpin == -1 ? "FREE" : Constants.countSpin.ToString();
    }

    /// <summary>
    /// seconds is the time left to the next energy, shown as m:ss.
    /// </summary>
    public void UpdateTxtCounter(int seconds)
    {
        txtCounter.gameObject.SetActive(Constants.energyToPlay.Value < 100);
        txtCounter.text = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
    }

    /// <summary>
    /// Shows the shown plane's lock state, level and cards.
    /// </summary>
    public void CheckActive()
    {
        int plane = Constants.currentPlane.Value - 1;
        lockPlane.SetActive(Constants.GetLockPlane(plane) != 1);
        txtLevelPlane.text = "LV " + Constants.GetLevelPlane(plane);
        CheckItemContent();
    }

    /// <summary>
    /// Shows the lock state of the plane numbered plane (1 to 12), the shown one.
    /// </summary>
    public void CheckLockPlane(int plane)
    {
        lockPlane.SetActive(Constants.GetLockPlane(plane - 1) != 1);
    }

    public void CheckItemContent()
    {
        txtCardPlane.text = Constants.GetCardCollectPlane(Constants.currentPlane.Value - 1).ToString();
    }

    public void ClickBox()
    {
        panelBox.SetActive(true);
        TutorialController.instance.CheckTutorialOpenBox();
    }

    /// <summary>
    /// Buys the shown plane while it is locked: Phoenix (index 10) and Dark Buster (index 11) are
    /// store products; the others cost their gold price from LoadJsonUpgrade.
    /// </summary>
    public void BuyPlaneClick()
    {
        int plane = Constants.currentPlane.Value - 1;
        if (Constants.GetLockPlane(plane) == 1)
        {
            return;
        }
        if (plane == 10 || plane == 11)
        {
            BuyPlaneInStore(plane);
            return;
        }
        int cost = (int)LoadJsonUpgrade.instance.cost[plane];
        if (Constants.lastCoin.Value >= cost)
        {
            Constants.AddCoin(-cost);
            Constants.SaveCoin();
            Constants.SetLockPlane(plane, 1);
            UpdateText();
            CheckActive();
            if (UpgradeRankController.instance != null && UpgradeRankController.instance.gameObject.activeInHierarchy)
            {
                UpgradeRankController.instance.SetInfo();
            }
            DialogSocial.instance.ShowDialog("UNLOCK SPACESHIP SUCCESSFUL !");
        }
        else
        {
            DialogSocial.instance.ShowDialog("Not enough gold to unlock your spaceship!");
        }
    }

    /// <summary>
    /// Phoenix (index 10) and Dark Buster (index 11) are bought in the store; its purchase then
    /// unlocks the plane.
    /// </summary>
    private void BuyPlaneInStore(int plane)
    {
        if (plane == 10)
        {
            InAppPurchaseController.instance.BuyPhoenixPlane();
        }
        else
        {
            InAppPurchaseController.instance.BuyDarkBusterPlane();
        }
    }

    /// <summary>
    /// Hides the upgrade effect after it has shown for two seconds.
    /// </summary>
    public IEnumerator WaitHideEff()
    {
        yield return new WaitForSeconds(2f);
        effUpgrade.SetActive(false);
    }
}
