/*
 * Holds the dark panel, the step overlays and text lists that TutorialController's sequences show,
 * plus the scene buttons each step highlights. The first instance survives scene loads.
 * GetObjectTutorial refills the button fields from MenuEventListener or SelectLevelControl for the
 * sequence whose flag is raised. It must therefore run after TutorialController.CheckTutorial, and
 * again after each scene change before the next step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITutorialController : MonoBehaviour {

    public static UITutorialController instance;
    public GameObject panelDark;
    /// <summary>
    /// stepTutorialLevel2 is used by the isTutorialLevel3 sequence and stepTutorialLevel3 by
    /// isTutorialLevel4; indexes follow that sequence's switch cases.
    /// </summary>
    public GameObject [] stepTutorialLevel2;
    public GameObject[] stepTutorialLevel3;
    public GameObject[] stepTutorialBox;
    public GameObject[] stepTutorialFirst;
    //Obj tut 2
    [HideInInspector]
    public GameObject btnInfo;
    /// <summary>
    /// Hidden from the Inspector because GetObjectTutorial assigns them at run time. A field stays
    /// null until its sequence and scene fill it, and it is not cleared when that scene unloads.
    /// </summary>
    [HideInInspector]
    public GameObject btnMissile;
    [HideInInspector]
    public GameObject btnUpgradeMissile;
    [HideInInspector]
    public GameObject btnCloseInfo;
    [HideInInspector]
    public GameObject btnFight;
    [HideInInspector]
    public GameObject btnLevel3;
    [HideInInspector]
    public GameObject btnFightLevel3;
    //Obj tut 3
    [HideInInspector]
    public GameObject btnUpgrade;
    [HideInInspector]
    public GameObject btnUpgradeGold;
    [HideInInspector]
    public GameObject btnCloseUpgrade;
    [HideInInspector]
    public GameObject btnFight2;
    [HideInInspector]
    public GameObject btnLevel4;
    [HideInInspector]
    public GameObject btnFightLevel4;
    //Obj tut box
    [HideInInspector]
    public GameObject btnBox;
    [HideInInspector]
    public GameObject btnOpenBoxFree;
    [HideInInspector]
    public GameObject btnOpenBoxFree2;
    [HideInInspector]
    public GameObject btnAcceptBox;
    [HideInInspector]
    public GameObject cardRewardBox;
    [HideInInspector]
    public GameObject btnCloseBox;
    //Obj tut 1
    [HideInInspector]
    public GameObject btnLevel1;
    [HideInInspector]
    public GameObject btnFight3;
    [HideInInspector]
    public GameObject btnFightLevel1;

    /// <summary>
    /// Text slots the sequences write before showing an overlay; txtUpgradeItem serves the
    /// isTutorialLevel3 sequence and txtUpgradePlane the isTutorialLevel4 one.
    /// </summary>
    public List<Text> txtFirst;
    public List<Text> txtOpenBox;
    public List<Text> txtUpgradeItem;
    public List<Text> txtUpgradePlane;

    /// <summary>
    /// Keeps one instance: a copy created when a scene loads again is destroyed at once and returns
    /// before touching instance, so the surviving object keeps its fetched references.
    /// </summary>
    void Awake()
    {
        if (instance)
        {
            DestroyImmediate(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Tests the flags in the same order as TutorialController.NextStep, so the fetched buttons
    /// belong to the sequence that will advance. MenuEventListener is used when both it and
    /// SelectLevelControl exist, and the box sequence has no level select branch. With no flag
    /// raised, nothing is assigned.
    /// </summary>
    public void GetObjectTutorial()
    {
        if (TutorialController.instance.isTutorialLevel3)
        {
            if (MenuEventListener.instance != null)
            {
                btnInfo = MenuEventListener.instance.btnInfo.gameObject;
                btnMissile = MenuEventListener.instance.tabMissile;
                btnUpgradeMissile = MenuEventListener.instance.btnUpgradeItem;
                btnCloseInfo = MenuEventListener.instance.btnCloseInfo;
                btnFight = MenuEventListener.instance.fight.gameObject;
            }
            else if(SelectLevelControl.instance != null)
            {
                btnLevel3 = SelectLevelControl.instance.level3;
                btnFightLevel3 = SelectLevelControl.instance.btnFight;
            }
        }
        else if (TutorialController.instance.isTutorialLevel4)
        {
            if (MenuEventListener.instance != null)
            {
                btnUpgrade = MenuEventListener.instance.upgrade.gameObject;
                btnUpgradeGold = MenuEventListener.instance.btnUpgradeGold;
                btnCloseUpgrade = MenuEventListener.instance.back.gameObject;
                btnFight2 = MenuEventListener.instance.fight.gameObject;
            }
            else if (SelectLevelControl.instance != null)
            {
                btnLevel4 = SelectLevelControl.instance.level4;
                btnFightLevel4 = SelectLevelControl.instance.btnFight;
            }
        }
        else if (TutorialController.instance.isTutorialBox)
        {
            if (MenuEventListener.instance != null)
            {
                btnBox = MenuEventListener.instance.btnBox;
                btnOpenBoxFree = MenuEventListener.instance.btnOpenBoxFree;
                btnOpenBoxFree2 = MenuEventListener.instance.btnOpenBoxFree2;
                btnAcceptBox = MenuEventListener.instance.btnAcceptBox;
                btnCloseBox = MenuEventListener.instance.btnCloseBox;
                cardRewardBox = MenuEventListener.instance.cardRewardBox;
            }
            
        }
        else if(TutorialController.instance.isTutorialFirst)
        {
            if (MenuEventListener.instance != null)
            {
                btnFight3 = MenuEventListener.instance.fight.gameObject;
            }
            else if (SelectLevelControl.instance != null)
            {
                // The level 1 buttons come from the level select and are used by steps 2 and 3 of
                // the first sequence.
                btnFightLevel1 = SelectLevelControl.instance.btnFight;
                btnLevel1 = SelectLevelControl.instance.level1;
            }
        }
    }
 }
