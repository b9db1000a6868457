/*
 * Drives a panel for viewing and raising the rank of the currently selected plane, reading the
 * plane index, lock state, rank level and collected card count from Constants and the card
 * requirements, rank texts and stage list from LoadJsonUpgrade. OnEnable fills the panel through
 * SetInfo, which activates one plane object and one rank object. DisableObject must hide those
 * again before the next SetInfo, so both closing and upgrading call it first. Upgrading spends
 * cards, raises the stored rank and redraws. Tabs only switch which rank description is visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeRankController : MonoBehaviour
{
    /// <summary>
    /// Singleton reference, assigned in Awake.
    /// </summary>
    public static UpgradeRankController instance;

    public List<GameObject> listPlane;
    public List<GameObject> listRank;

    public List<Button> listButtonTab;
    /// <summary>
    /// Rank description texts, paired by index with listButtonTab; SetColorButton assumes both
    /// lists hold at least four entries.
    /// </summary>
    public List<Text> listContentRank;

    public Text txtName;
    public Text txtUpgradeTier;
    public Text txtNumberCard;
    public Text txtGetInStage;

    public Button btnClose;
    public Button btnBuyCard;
    public Button btnUpgrade;

    public Text txtUpgrade;

    public GameObject maxRankBadge;

    public GameObject cardRequire;

    public Sprite spriteEnough;
    public Sprite spriteNotEnough;

    public GameObject fxUpgradeRank;

    public Color colorActive;
    public Color colorDisable;

    string rankName;
    string rankNameUpgrade;

    string stageFind;

    /// <summary>
    /// Wires the buttons once; the four tab listeners each pass a fixed index, so listButtonTab
    /// needs at least four buttons.
    /// </summary>
    void Awake()
    {
        instance = this;
        btnClose.onClick.AddListener(() => ClickClose());
        btnBuyCard.onClick.AddListener(() => ClickBuyCard());
        btnUpgrade.onClick.AddListener(() => ClickUpgrade());

        listButtonTab[0].onClick.AddListener(() => ClickTabRank(0));
        listButtonTab[1].onClick.AddListener(() => ClickTabRank(1));
        listButtonTab[2].onClick.AddListener(() => ClickTabRank(2));
        listButtonTab[3].onClick.AddListener(() => ClickTabRank(3));
    }

    /// <summary>
    /// Runs every time the panel is shown, so the display always reflects the current plane and
    /// saved progress.
    /// </summary>
    void OnEnable()
    {
        SetInfo();
    }

    /// <summary>
    /// Rank level ranges 0 to 4, where 4 is the top rank; every lookup below is keyed by the
    /// zero-based plane index, currentPlane minus one.
    /// </summary>
    public void SetInfo()
    {
        // Reset because the stage list is built below by appending, and would otherwise grow on
        // each call.
        stageFind = string.Empty;

        txtName.text = LoadJsonUpgrade.instance.namePlane[Constants.currentPlane.Value - 1];

        listPlane[Constants.currentPlane - 1].SetActive(true);

        // At level 4 there is no next tab to highlight, so the tab colours are left as they were.
        if (Constants.GetLevelRankPlane(Constants.currentPlane - 1) < 4)
        {
            SetColorButton(Constants.GetLevelRankPlane(Constants.currentPlane - 1));
        }

        // Level 4 sets no names, because the max-rank branch below never uses them.
        switch (Constants.GetLevelRankPlane(Constants.currentPlane - 1))
        {
            case 0:
                rankName = "Rank D";
                rankNameUpgrade = "Rank C";
                break;
            case 1:
                rankName = "Rank C";
                rankNameUpgrade = "Rank B";
                break;
            case 2:
                rankName = "Rank B";
                rankNameUpgrade = "Rank A";
                break;
            case 3:
                rankName = "Rank A";
                rankNameUpgrade = "Rank S";
                break;
            case 4:
                break;
        }


        // A lock value of 1 means the plane is owned; anything else shows the unlock view.
        if (Constants.GetLockPlane(Constants.currentPlane - 1) == 1)
        {
            txtUpgrade.text = "UPGRADE";
            if (Constants.GetLevelRankPlane(Constants.currentPlane - 1) < 4)
            {
                txtUpgradeTier.text = string.Format("[{0}] --> [{1}]", rankName, rankNameUpgrade);
                maxRankBadge.SetActive(false);
                btnBuyCard.gameObject.SetActive(true);
                btnUpgrade.gameObject.SetActive(true);
                // The requirement is for the next rank: at level 1 this compares collected cards
                // with GetCardRequireByPlane(2), the same test ClickUpgrade applies.
                if (Constants.GetCardCollectPlane(Constants.currentPlane - 1)
                    >= LoadJsonUpgrade.instance.GetCardRequireByPlane(Constants.GetLevelRankPlane(Constants.currentPlane - 1) + 1))
                {
                    btnUpgrade.GetComponent<Image>().sprite = spriteEnough;
                    txtNumberCard.text = string.Format("{0}/{1}"
                        , Constants.GetCardCollectPlane(Constants.currentPlane - 1)
                    , LoadJsonUpgrade.instance.GetCardRequireByPlane(Constants.GetLevelRankPlane(Constants.currentPlane - 1) + 1));

                }
                else
                {
                    btnUpgrade.GetComponent<Image>().sprite = spriteNotEnough;
                    txtNumberCard.text = string.Format("<color=red>{0}</color>/{1}"
                 , Constants.GetCardCollectPlane(Constants.currentPlane - 1)
                   , LoadJsonUpgrade.instance.GetCardRequireByPlane(Constants.GetLevelRankPlane(Constants.currentPlane - 1) + 1));
                }
            }
            else
            {
                txtUpgradeTier.text = string.Empty;
                txtNumberCard.text = string.Format("{0}/<color=red>Max</color>", Constants.GetCardCollectPlane(Constants.currentPlane - 1).ToString());
                maxRankBadge.SetActive(true);
                btnBuyCard.gameObject.SetActive(false);
                btnUpgrade.gameObject.SetActive(false);
            }
        }
        else
        {
            txtUpgradeTier.text = "[LOCKED]";
            // While locked, the requirement is looked up at the current level instead of level
            // plus one.
            if (Constants.GetCardCollectPlane(Constants.currentPlane - 1) >= LoadJsonUpgrade.instance.GetCardRequireByPlane(Constants.GetLevelRankPlane(Constants.currentPlane - 1)))
            {
                txtNumberCard.text = string.Format("{0}/{1}"
                        , Constants.GetCardCollectPlane(Constants.currentPlane - 1)
                    , LoadJsonUpgrade.instance.GetCardRequireByPlane(Constants.GetLevelRankPlane(Constants.currentPlane - 1)));

            }
            else
            {
                txtNumberCard.text = string.Format("<color=red>{0}</color>/{1}"
              , Constants.GetCardCollectPlane(Constants.currentPlane - 1)
                , LoadJsonUpgrade.instance.GetCardRequireByPlane(Constants.GetLevelRankPlane(Constants.currentPlane - 1)));
            }

            txtUpgrade.text = "UNLOCK";
            maxRankBadge.SetActive(false);
            btnBuyCard.gameObject.SetActive(true);
            btnUpgrade.gameObject.SetActive(true);
            // The unlock button always uses the enough sprite, since pressing it opens the plane
            // purchase, not a card check.
            btnUpgrade.GetComponent<Image>().sprite = spriteEnough;
        }

        // The rank object for the current level is turned on here and turned off again by
        // DisableObject.
        listRank[Constants.GetLevelRankPlane(Constants.currentPlane - 1)].SetActive(true);

        // Text slots are filled from rank content entries offset by one: slot 0 gets entry 1, slot
        // 3 gets entry 4, so entry 0 is never shown and only the first four slots are set.
        for (int i = 1; i <= listContentRank.Count; i++)
        {
            switch (i - 1)
            {
                case 0:
                    listContentRank[i - 1].text = LoadJsonUpgrade.instance.GetRankContent()[i].content;
                    break;
                case 1:
                    listContentRank[i - 1].text = LoadJsonUpgrade.instance.GetRankContent()[i].content;
                    break;
                case 2:
                    listContentRank[i - 1].text = LoadJsonUpgrade.instance.GetRankContent()[i].content;
                    break;
                case 3:
                    listContentRank[i - 1].text = LoadJsonUpgrade.instance.GetRankContent()[i].content;
                    break;
            }
        }

        // Each stage becomes " n,", so stages 3 and 7 give "* Get cards in stage 3, 7,".
        for (int i = 0; i < LoadJsonUpgrade.instance.GetListStageFindCard().Count; i++)
        {
            stageFind += string.Format(" {0},", LoadJsonUpgrade.instance.GetListStageFindCard()[i]);
        }

        txtGetInStage.text = string.Format("* Get cards in stage{0}", stageFind);

    }

    /// <summary>
    /// Greys out and hides all four tabs and texts, then highlights and shows the chosen one.
    /// </summary>
    void SetColorButton(int index)
    {
        for (int i = 0; i < 4; i++)
        {
            listButtonTab[i].image.color = colorDisable;
            listContentRank[i].gameObject.SetActive(false);
        }
        listButtonTab[index].image.color = colorActive;
        listContentRank[index].gameObject.SetActive(true);
    }

    public void ClickTabRank(int index)
    {
        Debug.Log(index);
        SetColorButton(index);
    }

    /// <summary>
    /// Objects are hidden before the panel deactivates so the next OnEnable starts with no plane or
    /// rank left visible.
    /// </summary>
    void ClickClose()
    {
        MenuEventListener.instance.CheckActive();
        DisableObject();
        gameObject.SetActive(false);
    }



    /// <summary>
    /// Stops at the first active rank and the first active plane, relying on SetInfo having turned
    /// on one of each.
    /// </summary>
    void DisableObject()
    {
        for (int i = 0; i < listRank.Count; i++)
        {
            if (listRank[i].activeInHierarchy)
            {
                listRank[i].SetActive(false);
                break;
            }
        }

        for (int i = 0; i < listPlane.Count; i++)
        {
            if (listPlane[i].activeInHierarchy)
            {
                listPlane[i].SetActive(false);
                break;
            }
        }

        if (fxUpgradeRank.activeInHierarchy)
        {
            fxUpgradeRank.SetActive(false);
        }

        txtGetInStage.text = string.Empty;
    }


    public void ClickBuyCard()
    {
        MenuEventListener.instance.ClickBox();
    }

    /// <summary>
    /// Owned planes spend cards to rank up; locked planes go to the purchase flow instead.
    /// </summary>
    public void ClickUpgrade()
    {
        if (Constants.GetLockPlane(Constants.currentPlane - 1) == 1)
        {
            if (Constants.GetCardCollectPlane(Constants.currentPlane - 1)
                     >= LoadJsonUpgrade.instance.GetCardRequireByPlane(Constants.GetLevelRankPlane(Constants.currentPlane - 1) + 1))
            {
                // Leftover cards carry over: 25 collected against a requirement of 20 stores 5 and
                // raises the rank by one.
                int number = Constants.GetCardCollectPlane(Constants.currentPlane - 1) - LoadJsonUpgrade.instance.GetCardRequireByPlane(Constants.GetLevelRankPlane(Constants.currentPlane - 1) + 1);
                Constants.SetCardCollectPlane(Constants.currentPlane - 1, number);
                int level = Constants.GetLevelRankPlane(Constants.currentPlane - 1) + 1;
                Constants.SetLevelRankPlane(Constants.currentPlane - 1, level);
                // DisableObject runs before the effect is shown, since it would otherwise hide it,
                // and before SetInfo so the old rank object is off when the new one is enabled.
                DisableObject();
                fxUpgradeRank.SetActive(true);

                SetInfo();
            }
            else
            {
                DialogSocial.instance.ShowDialog("Not enough card to upgrade your spaceship rank!");
            }
        }
        else
        {
            MenuEventListener.instance.BuyPlaneClick();
        }
    }


}
