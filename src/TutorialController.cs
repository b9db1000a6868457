/*
 * Runs four scripted menu tutorials as step machines over the buttons that UITutorialController
 * holds. CheckTutorial picks at most one sequence from the completed-level count and saved
 * PlayerPrefs keys, and raises its flag. GetObjectTutorial then reads that flag to fetch the
 * current scene's buttons, and each NextStep call advances the chosen sequence by one step. A step
 * keeps panelDark on, moves the highlighted button's Canvas to the Tutorial sorting layer, fills
 * and shows one overlay, and moves the previous button to another layer.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start rather than Awake, so another object's Awake in the same first scene still
    /// finds it null.
    /// </summary>
    public static TutorialController instance;
    //Tut 1
    public bool isTutorialLevel3;
    /// <summary>
    /// One flag per sequence. CheckTutorial only ever sets them true, and each sequence's final
    /// step sets its own flag back to false.
    /// </summary>
    public bool isTutorialLevel4;
    public bool isTutorialBox;
    public bool isTutorialFirst;
    /// <summary>
    /// Steps already shown per sequence. Each method increments its counter before the switch, so
    /// the first call shows step 1. Nothing here resets them, and DontDestroyOnLoad keeps them
    /// counting when the scene changes, so a sequence resumes in the next scene at the step after
    /// the last one shown.
    /// </summary>
    public int stepLevel3;
    public int stepLevel4;
    public int stepOpenBox;
    public int stepFirst;
    /// <summary>
    /// Overlay texts written into UITutorialController's text lists, one per step that shows text.
    /// </summary>
    string strTutFirst1 = "Greetings CAPTAIN!\nIt is my honor to give you initial instructions to get you read for battle.";
    string strTutFirst2 = "Select the TUTORIAL stage.\nYou'll get to learn the basic control here.";
    string strTutFirst3 = "Press FIGHT to start!";
    string strTutBox1 = "Congratulations on finishing tutorial!\nYou've been given a CHEST.\nLet's open it up to see what you got.";
    string strTutBox2 = "Click Open to unlock your COMMON CHEST.\nA common chest will give you 3~5 SPACECRAFT CARDS.\nUse these cards to unlock or upgrade spacecrafts.";
    string strTutBox3 = "Congratulations! You've received rare spacecraft cards.\nClick Accept to move these cards to your inventory!";
    string strTutBox4 = "ELITE CHEST are even more valuable.\nThey contain 20~25 spacecraft cards.";
    string strTutBox5 = "Congratulations!\nYou've received more valuable spacecraft cards.";
    string strTutBox6 = "Let's get back to the real BATTLE!";
    //Tut 2
    string strTutUpgradeItem1 = "Now let's try UPGRADING your boosters.\nIt's very important to keep all of your arsenal maxed out.";
    string strTutUpgradeItem2 = "Let's try upgrading your MISSILE booster first!";
    string strTutUpgradeItem3 = "Click here to upgrade your missiles.\nThe higher the upgrade level is, the more damage it inflicts on enemies.";
    string strTutUpgradeItem4 = "Awesome! Time to continue your battle.";
    string strTutUpgradeItem5 = "Click FIGHT to move on to the next level.\nGood luck!";
    //Tut 3
    string strTutUpgradePlane1 = "It's time to UPGRADE your spacecraft";
    string strTutUpgradePlane2 = "Upgrading costs gold.\nThe more you upgrade, the more powerful your spacecraft becomes.\nClick here to upgrade YEALLOW STONE to level 2";
    string strTutUpgradePlane3 = "Let's get back to battle!";
    string strTutUpgradePlane4 = "Whenever enemies become too difficult, don't forget to upgrade.";
    string strTutUpgradePlane5 = "Let's FIGHT!";


    /// <summary>
    /// DontDestroyOnLoad keeps this object, its flags and its step counters alive when the menu
    /// hands over to the level select scene.
    /// </summary>
    void Start()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
    /// <summary>
    /// Returns whether a sequence applies and raises its flag. Branches test the completed count 2,
    /// 3, 1, then 0, each paired with its own saved key, so at most one flag is raised per call.
    /// For example, two levels completed with TutorialLevel3 at 0 sets isTutorialLevel3 and returns
    /// true; the same count with the key at 1 falls through and returns false. Flags raised earlier
    /// are not cleared here. Call it before GetObjectTutorial, which chooses what to fetch from
    /// these flags.
    /// </summary>
    public bool CheckTutorial()
    {
        if(Constants.GetLevelCompleted() == 2 && PlayerPrefs.GetInt("TutorialLevel3",0) == 0)
        {
            isTutorialLevel3 = true;
            return true;
        }
        else if(Constants.GetLevelCompleted() == 3 && PlayerPrefs.GetInt("TutorialLevel4", 0) == 0)
        {
            isTutorialLevel4 = true;
            return true;
        }
        else if (Constants.GetLevelCompleted() == 1 && PlayerPrefs.GetInt("TutorialOpenBox", 0) == 0)
        {
            isTutorialBox = true;
            return true;
        }
        else if (Constants.GetLevelCompleted() == 0 && PlayerPrefs.GetInt("TutorialFirst", 0) == 0)
        {
            isTutorialFirst = true;
            return true;
        }
        else return false;
    }

    /// <summary>
    /// Shows the next step of the active tutorial, the one whose objects GetObjectTutorial fills
    /// (the same order): the menu's start and the level select call it.
    /// </summary>
    public void NextStep()
    {
        // With no flag set the call reaches CheckTutorialFirst, which does nothing unless
        // isTutorialFirst is true, so calls after a sequence has ended have no effect.
        if (isTutorialLevel3) CheckTutorialLevel3();
        else if (isTutorialLevel4) CheckTutorialLevel4();
        else if (isTutorialBox) CheckTutorialOpenBox();
        else CheckTutorialFirst();
    }

    /// <summary>
    /// Nine steps over the booster upgrade screen, using the stepTutorialLevel2 overlays (at least
    /// 7) and txtUpgradeItem texts (at least 5). Steps 1 to 6 use buttons GetObjectTutorial takes
    /// from MenuEventListener. Steps 7 and 8 use buttons from SelectLevelControl, so those steps
    /// need the level select loaded and fetched first. A button that was not fetched makes its
    /// GetComponent call throw.
    /// </summary>
    public void CheckTutorialLevel3()
    {
        if (isTutorialLevel3)
        {
            // Checked on every step rather than only step 1, so any step that finds the panel
            // hidden turns it back on; only the final step hides it.
            if(!UITutorialController.instance.panelDark.activeInHierarchy)
            {
                UITutorialController.instance.panelDark.SetActive(true);
            }
            stepLevel3++;
            switch (stepLevel3)
            {
                // Each case lifts the one control to press onto the Tutorial layer and swaps the
                // visible overlay; the next case moves that control to a named layer before
                // lifting the next one.
                case 1:
                    UITutorialController.instance.btnInfo.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtUpgradeItem[0].text = strTutUpgradeItem1;
                    UITutorialController.instance.stepTutorialLevel2[0].SetActive(true);
                    break;
                case 2:
                    UITutorialController.instance.btnInfo.GetComponent<Canvas>().sortingLayerName = "Gameplay";
                    UITutorialController.instance.btnMissile.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtUpgradeItem[1].text = strTutUpgradeItem2;
                    UITutorialController.instance.stepTutorialLevel2[0].SetActive(false);
                    UITutorialController.instance.stepTutorialLevel2[1].SetActive(true);
                    break;
                case 3:
                    UITutorialController.instance.btnMissile.GetComponent<Canvas>().sortingLayerName = "Setting";
                    UITutorialController.instance.btnUpgradeMissile.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtUpgradeItem[2].text = strTutUpgradeItem3;
                    UITutorialController.instance.stepTutorialLevel2[1].SetActive(false);
                    UITutorialController.instance.stepTutorialLevel2[2].SetActive(true);
                    break;
                // Also closes the upgrade item panel. TutorialLevel3 is saved here, in the middle
                // of the sequence, so after this step CheckTutorial never starts this sequence
                // again, even if steps 5 to 9 were never reached.
                case 4:
                    UIUpgradeItem.instance.gameObject.SetActive(false);
                    UITutorialController.instance.btnUpgradeMissile.GetComponent<Canvas>().sortingLayerName = "Setting";
                    UITutorialController.instance.btnCloseInfo.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtUpgradeItem[3].text = strTutUpgradeItem4;
                    UITutorialController.instance.stepTutorialLevel2[2].SetActive(false);
                    UITutorialController.instance.stepTutorialLevel2[3].SetActive(true);
                    PlayerPrefs.SetInt("TutorialLevel3", 1);
                    break;
                case 5:
                    UITutorialController.instance.btnCloseInfo.GetComponent<Canvas>().sortingLayerName = "Setting";
                    UITutorialController.instance.btnFight.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtUpgradeItem[4].text = strTutUpgradeItem5;
                    UITutorialController.instance.stepTutorialLevel2[3].SetActive(false);
                    UITutorialController.instance.stepTutorialLevel2[4].SetActive(true);
                    break;
                // Only lowers the fight button and hides the last menu overlay. panelDark stays
                // on, and step 7 uses the level select's level 3 button.
                case 6:
                    UITutorialController.instance.btnFight.GetComponent<Canvas>().sortingLayerName = "Setting";
                    UITutorialController.instance.stepTutorialLevel2[4].SetActive(false);
                    break;
                case 7:
                    UITutorialController.instance.btnLevel3.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.stepTutorialLevel2[5].SetActive(true);
                    break;
                case 8:
                    UITutorialController.instance.btnLevel3.GetComponent<Canvas>().sortingLayerName = "Default";
                    UITutorialController.instance.btnFightLevel3.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.stepTutorialLevel2[5].SetActive(false);
                    UITutorialController.instance.stepTutorialLevel2[6].SetActive(true);
                    break;
                // Clearing the flag makes every later call return at the top; the counter stays at
                // 9.
                case 9:
                    UITutorialController.instance.stepTutorialLevel2[6].SetActive(false);
                    isTutorialLevel3 = false;
                    UITutorialController.instance.panelDark.SetActive(false);
                    break;
                    
            }
        }
    }

    /// <summary>
    /// Eight steps over the spacecraft upgrade screen, using the stepTutorialLevel3 overlays (at
    /// least 6) and txtUpgradePlane texts (at least 5). Steps 1 to 5 use the menu buttons and steps
    /// 6 and 7 use the level select ones, in the same pattern as CheckTutorialLevel3.
    /// </summary>
    public void CheckTutorialLevel4()
    {
        if (isTutorialLevel4)
        {
            if (!UITutorialController.instance.panelDark.activeInHierarchy)
            {
                UITutorialController.instance.panelDark.SetActive(true);
            }
            stepLevel4++;
            switch (stepLevel4)
            {
                case 1:
                    UITutorialController.instance.btnUpgrade.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtUpgradePlane[0].text = strTutUpgradePlane1;
                    UITutorialController.instance.stepTutorialLevel3[0].SetActive(true);
                    break;
                case 2:
                    UITutorialController.instance.btnUpgrade.GetComponent<Canvas>().sortingLayerName = "Gameplay";
                    UITutorialController.instance.btnUpgradeGold.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtUpgradePlane[1].text = strTutUpgradePlane2;
                    UITutorialController.instance.stepTutorialLevel3[0].SetActive(false);
                    UITutorialController.instance.stepTutorialLevel3[1].SetActive(true);
                    break;
                // TutorialLevel4 is saved on the third of eight steps, so the sequence is not
                // offered again once the gold upgrade button has been shown.
                case 3:
                    UITutorialController.instance.btnUpgradeGold.GetComponent<Canvas>().sortingLayerName = "Setting";
                    UITutorialController.instance.btnCloseUpgrade.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtUpgradePlane[2].text = strTutUpgradePlane3;
                    UITutorialController.instance.stepTutorialLevel3[1].SetActive(false);
                    UITutorialController.instance.stepTutorialLevel3[2].SetActive(true);
                    PlayerPrefs.SetInt("TutorialLevel4", 1);
                    break;
                case 4:
                    UITutorialController.instance.btnCloseUpgrade.GetComponent<Canvas>().sortingLayerName = "Setting";
                    UITutorialController.instance.btnFight2.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtUpgradePlane[3].text = strTutUpgradePlane4;
                    UITutorialController.instance.stepTutorialLevel3[2].SetActive(false);
                    UITutorialController.instance.stepTutorialLevel3[3].SetActive(true);
                    break;
                // Writes txtUpgradePlane[4] but shows no overlay; the next overlay,
                // stepTutorialLevel3[4], appears at step 6.
                case 5:
                    UITutorialController.instance.btnFight2.GetComponent<Canvas>().sortingLayerName = "Setting";
                    UITutorialController.instance.txtUpgradePlane[4].text = strTutUpgradePlane5;
                    UITutorialController.instance.stepTutorialLevel3[3].SetActive(false);
                    break;
                case 6:
                    UITutorialController.instance.btnLevel4.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.stepTutorialLevel3[4].SetActive(true);
                    break;
                case 7:
                    UITutorialController.instance.btnLevel4.GetComponent<Canvas>().sortingLayerName = "Default";
                    UITutorialController.instance.btnFightLevel4.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.stepTutorialLevel3[4].SetActive(false);
                    UITutorialController.instance.stepTutorialLevel3[5].SetActive(true);
                    break;
                // Final step: clears the flag and hides the dark panel, so further calls return
                // immediately.
                case 8:
                    UITutorialController.instance.stepTutorialLevel3[5].SetActive(false);
                    isTutorialLevel4 = false;
                    UITutorialController.instance.panelDark.SetActive(false);
                    break;

            }
        }
    }

    /// <summary>
    /// Seven steps, all on menu objects, through opening a common chest and then an elite chest;
    /// GetObjectTutorial fetches nothing from the level select for this sequence. Controls are
    /// moved back to the Cloud layer instead of Setting. Needs at least 6 entries in both
    /// stepTutorialBox and txtOpenBox.
    /// </summary>
    public void CheckTutorialOpenBox()
    {
        if (isTutorialBox)
        {
            if (!UITutorialController.instance.panelDark.activeInHierarchy)
            {
                UITutorialController.instance.panelDark.SetActive(true);
            }
            stepOpenBox++;
            switch (stepOpenBox)
            {
                case 1:
                    UITutorialController.instance.btnBox.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtOpenBox[0].text = strTutBox1;
                    UITutorialController.instance.stepTutorialBox[0].SetActive(true);
                    break;
                // TutorialOpenBox is saved as soon as the free open button is highlighted, so
                // leaving after this step skips the rest on later runs.
                case 2:
                    UITutorialController.instance.btnBox.GetComponent<Canvas>().sortingLayerName = "Cloud";
                    UITutorialController.instance.btnOpenBoxFree.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtOpenBox[1].text = strTutBox2;
                    UITutorialController.instance.stepTutorialBox[0].SetActive(false);
                    UITutorialController.instance.stepTutorialBox[1].SetActive(true);
                    PlayerPrefs.SetInt("TutorialOpenBox", 1);
                    break;
                // Lifts both the reward card and the accept button. The card stays on the Tutorial
                // layer until step 7 lowers it.
                case 3:
                    UITutorialController.instance.btnOpenBoxFree.GetComponent<Canvas>().sortingLayerName = "Cloud";
                    UITutorialController.instance.cardRewardBox.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.btnAcceptBox.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtOpenBox[2].text = strTutBox3;
                    UITutorialController.instance.stepTutorialBox[1].SetActive(false);
                    UITutorialController.instance.stepTutorialBox[2].SetActive(true);
                    break;
                case 4:
                    UITutorialController.instance.btnAcceptBox.GetComponent<Canvas>().sortingLayerName = "Cloud";
                    UITutorialController.instance.btnOpenBoxFree2.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtOpenBox[3].text = strTutBox4;
                    UITutorialController.instance.stepTutorialBox[2].SetActive(false);
                    UITutorialController.instance.stepTutorialBox[3].SetActive(true);
                    break;
                // The accept button is lifted again for the elite chest's reward, after step 4
                // lowered it.
                case 5:
                    UITutorialController.instance.btnOpenBoxFree2.GetComponent<Canvas>().sortingLayerName = "Cloud";
                    UITutorialController.instance.btnAcceptBox.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtOpenBox[4].text = strTutBox5;
                    UITutorialController.instance.stepTutorialBox[3].SetActive(false);
                    UITutorialController.instance.stepTutorialBox[4].SetActive(true);
                    break;
                case 6:
                    UITutorialController.instance.btnAcceptBox.GetComponent<Canvas>().sortingLayerName = "Cloud";
                    UITutorialController.instance.btnCloseBox.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtOpenBox[5].text = strTutBox6;
                    UITutorialController.instance.stepTutorialBox[4].SetActive(false);
                    UITutorialController.instance.stepTutorialBox[5].SetActive(true);
                    break;
                // Lowers the two controls still lifted and ends the sequence; only after panelDark
                // is off does it open the daily offer through DailyRewardController.
                case 7:
                    UITutorialController.instance.cardRewardBox.GetComponent<Canvas>().sortingLayerName = "Cloud";
                    UITutorialController.instance.btnCloseBox.GetComponent<Canvas>().sortingLayerName = "Cloud";
                    UITutorialController.instance.stepTutorialBox[5].SetActive(false);
                    isTutorialBox = false;
                    UITutorialController.instance.panelDark.SetActive(false);
                    DailyRewardController.instance.ShowDailyOffer();
                    break;

            }
        }
    }

    /// <summary>
    /// Four steps before any level is completed: the menu fight button, then the level select's
    /// level 1 button and its fight button. Unlike the other sequences, the key is saved only on
    /// the last step, so quitting before step 4 leaves TutorialFirst at 0, and CheckTutorial offers
    /// the sequence again on the next run. Step 4 shows nothing new; it only closes the overlay and
    /// the dark panel.
    /// </summary>
    public void CheckTutorialFirst()
    {
        if (isTutorialFirst)
        {
            if (!UITutorialController.instance.panelDark.activeInHierarchy)
            {
                UITutorialController.instance.panelDark.SetActive(true);
            }
            stepFirst++;
            switch (stepFirst)
            {
                case 1:
                    UITutorialController.instance.btnFight3.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtFirst[0].text = strTutFirst1;
                    UITutorialController.instance.stepTutorialFirst[0].SetActive(true);
                    break;
                case 2:
                    UITutorialController.instance.btnFight3.GetComponent<Canvas>().sortingLayerName = "Setting";
                    UITutorialController.instance.btnLevel1.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtFirst[1].text = strTutFirst2;
                    UITutorialController.instance.stepTutorialFirst[0].SetActive(false);
                    UITutorialController.instance.stepTutorialFirst[1].SetActive(true);
                    break;

                case 3:
                    UITutorialController.instance.btnLevel1.GetComponent<Canvas>().sortingLayerName = "Default";
                    UITutorialController.instance.btnFightLevel1.GetComponent<Canvas>().sortingLayerName = "Tutorial";
                    UITutorialController.instance.txtFirst[2].text = strTutFirst3;
                    UITutorialController.instance.stepTutorialFirst[1].SetActive(false);
                    UITutorialController.instance.stepTutorialFirst[2].SetActive(true);
                    break;
                case 4:
                    UITutorialController.instance.stepTutorialFirst[2].SetActive(false);
                    isTutorialFirst = false;
                    UITutorialController.instance.panelDark.SetActive(false);
                    PlayerPrefs.SetInt("TutorialFirst", 1);
                    break;

            }
        }
    }
}
