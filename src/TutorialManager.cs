/*
 * Drives the tutorial battle stage by stage from the wave count and runs its win sequence. Each
 * stage coroutine waits in scaled time, sets Time.timeScale to 0, raises Constants.isTutorialPause
 * and shows a dark backdrop with a hand or button overlay. The game then stays frozen until other
 * code resumes it. Setting isDone from outside stops any pending stage, restores time, hides the
 * popup and hand groups and runs WaitWin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scripted first battle. Update polls the wave number and starts one timed coroutine per stage,
/// and each coroutine freezes time and shows an overlay. isNext latches after every start. Nothing
/// in this class clears it, so the next stage waits until another script sets it false.
/// Each stage also waits for its step, so one whose wave still runs when isNext clears does not start again.
/// </summary>
public class TutorialManager : MonoBehaviour {
    public static TutorialManager instance;
    public GameObject[] hand;
    public GameObject goldWave;
    public GameObject[] effGood;
    public GameObject support;
    public GameObject shield;
    public int step;
    public bool isNext;
    float timeCounter;
    WaitForSeconds time1, time2, time3, time4, time5, time6, timeWin;
    public GameObject[] bgBlack;
    public GameObject panelRight;
    public GameObject buttonRocket;
    public GameObject buttonSupport;
    public GameObject buttonShield;
    public GameObject groupPopup;
    public GameObject groupHand;
    public GameObject aiSupport;
    public int targetNumber;
    public bool isDone;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Creates the WaitForSeconds objects once, so each stage reuses them. DoneTutorial is saved as
    /// 1 as soon as this scene starts, before any stage has run.
    /// </summary>
    void Start()
    {
        targetNumber = 0;
        step = 1;
        timeCounter = 0;
        time1 = new WaitForSeconds(3.5f);
        time2 = new WaitForSeconds(17.5f);
        time3 = new WaitForSeconds(3f);
        time4 = new WaitForSeconds(6f);
        time5 = new WaitForSeconds(1f);
        time6 = new WaitForSeconds(5f);
        timeWin = new WaitForSeconds(4f);
        goldWave.SetActive(true);
        isDone = false;
        if (PlayerPrefs.GetInt("DoneTutorial", 0) == 0)
        {
            PlayerPrefs.SetInt("DoneTutorial", 1);
        }
    }
    /// <summary>
    /// Each stage block is guarded by step, the WaveManager wave number and isNext. Setting isNext
    /// right after StartCoroutine stops later blocks in the same frame, and later frames, from
    /// starting another coroutine. The wave blocks are skipped while WaveManager.instance is null,
    /// but stage 1 does not depend on it.
    /// </summary>
    void Update()
    {
        if(step == 1 && !isNext)
        {
            StartCoroutine(WaitStep1());
            isNext = true;
        }
        if(WaveManager.instance != null)
        {
            if(step == 2 && WaveManager.instance.numberWave == 1 && !isNext)
            {
                effGood[0].SetActive(true);
                StartCoroutine(WaitStep2());
                isNext = true;
            }
            if(step == 3 && WaveManager.instance.numberWave == 4 && !isNext)
            {
                support.SetActive(false);
                effGood[1].SetActive(true);
                StartCoroutine(WaitStep3());
                isNext = true;
            }
            // Stops the player's fire and rockets and the support's attack, then waits 5 seconds
            // (time6) before freezing.
            if(step == 4 && WaveManager.instance.numberWave == 9 && !isNext)
            {
                effGood[4].SetActive(true);
                support.SetActive(false);
                MyPlaneController.instance.isFire = false;
                MyPlaneController.instance.fireRocket = false;
                AISupportController.instance.isAttack = false; 
                StartCoroutine(WaitStep5());
                isNext = true;
            }
        }
        // isDone is cleared in the same frame, so the win sequence starts once for each time it is
        // set. timeScale goes back to 1 first, because WaitWin's waits use scaled time and would
        // never end at 0.
        if (isDone)
        {
            StopAllCoroutines();
            Time.timeScale = 1;
            groupPopup.SetActive(false);
            groupHand.SetActive(false);
            StartCoroutine(WaitWin());
            isDone = false;
        }
    }
    /// <summary>
    /// The 3.5 second delay counts only unfrozen game time; afterwards timeScale 0 halts scaled
    /// time until other code restores it.
    /// </summary>
    IEnumerator WaitStep1()
    {
        yield return time1;
        Time.timeScale = 0;
        hand[0].SetActive(true);
        bgBlack[0].SetActive(true);
        Constants.isTutorialPause = true;
    }
    /// <summary>
    /// Sets the plane's level to 4 and activates aiSupport before showing the second backdrop.
    /// </summary>
    IEnumerator WaitStep2()
    {
        yield return time2;
        Time.timeScale = 0;
        MyPlaneController.instance.level = 4;
        aiSupport.SetActive(true);
        Constants.isTutorialPause = true;
        bgBlack[1].SetActive(true);
    }
    IEnumerator WaitStep3()
    {
        yield return time3;
        Time.timeScale = 0;
        panelRight.SetActive(true);
        buttonSupport.SetActive(false);
        buttonShield.SetActive(false);
        Constants.isTutorialPause = true;
        hand[1].SetActive(true);
        bgBlack[2].SetActive(true);
    }
    IEnumerator WaitStep4()
    {
        yield return time4;
        Time.timeScale = 0;
        bgBlack[3].SetActive(true);
        Constants.isTutorialPause = true;
    }
    IEnumerator WaitStep5()
    {
        yield return time6;
        Time.timeScale = 0;
        MyPlaneController.instance.level = 8;
        buttonSupport.SetActive(true);
        buttonShield.SetActive(true);
        Constants.isTutorialPause = true;
        bgBlack[4].SetActive(true);
    }
    /// <summary>
    /// The plane fires for 4 seconds with the right-side canvas, skip button and right panel
    /// hidden. It then stops firing and drops the shield and support, and 1 second later it sets
    /// Constants.won.
    /// </summary>
    IEnumerator WaitWin()
    {
        MyPlaneController.instance.isFire = true;
        bgBlack[5].SetActive(true);
        GamePlayEventListener.instance.RightCanvas.SetActive(false);
        GamePlayEventListener.instance.btnSkipTutorial.gameObject.SetActive(false);
        panelRight.SetActive(false);
        yield return timeWin;
        MyPlaneController.instance.isFire = false;
        MyPlaneController.instance.fireRocket = false;
        shield.SetActive(false);
        support.SetActive(false);
        yield return time5;
        Constants.won = true;
    }
}
