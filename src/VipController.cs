/*
 * Tracks a timed VIP status that persists across scenes, storing the purchase time in PlayerPrefs
 * and counting the remaining seconds down once a minute. Start rebuilds the remaining time from
 * the saved purchase time, and BuyVip resets it to the full window. Both start a self-restarting
 * coroutine that updates the menu label and clears the VIP flag when time runs out.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class VipController : MonoBehaviour
{
    public static VipController instance;
    public int x2Score = 1;
    public int x2Gold = 1;
    public int timeVipCurrent;

    WaitForSeconds timeMin;

    /// <summary>
    /// Length of the VIP window in seconds: 604800, which is seven days.
    /// </summary>
    int thirtyDays = 7 * 24 * 60 * 60;

    int day;
    int hour;
    int min;

    StringBuilder strBuilder;

    void Start()
    {
        strBuilder = new StringBuilder();
        timeMin = new WaitForSeconds(60);

        instance = this;
        DontDestroyOnLoad(gameObject);

        // With purchase two days ago, 172800 seconds have elapsed and 432000 remain; past the
        // window, timeVipCurrent keeps its current value.
        if (Constants.GetVip() == 1)
        {
            DateTime currentDate = DateTimeUtil.GetCurrentTime();
            DateTime saveTimeBuyVip = DateTimeUtil.NistTimeToDatetime(PlayerPrefs.GetFloat("vipTime", 0f));

            int timeCountTotal = (int)(currentDate - saveTimeBuyVip).TotalSeconds;

            if (timeCountTotal <= thirtyDays)
            {
                timeVipCurrent = thirtyDays - timeCountTotal;
            }

            Debug.Log(timeVipCurrent);

            // A separate calendar-date check clears the flag once seven days have passed, even
            // before the countdown reaches zero.
            if (currentDate.Date >= saveTimeBuyVip.Date.AddDays(7))
            {
                Constants.SetVip(0);
            }

            CountTimeVip();

        }

    }

    /// <summary>
    /// Grants 100 crystals along with the status and restarts the countdown from the full window.
    /// </summary>
    public void BuyVip()
    {
        PlayerPrefs.SetFloat("vipTime", DateTimeUtil.GetNistTimeInMilliseconds());
        Constants.SetVip(1);
        Constants.lastCrystal.Value += 100;
        Constants.SaveCrystal();
        MenuEventListener.instance.UpdateText();
        timeVipCurrent = thirtyDays;
        CountTimeVip();
    }

    public void CountTimeVip()
    {
        StartCoroutine(WaitTimeVip());
    }

    /// <summary>
    /// The WaitForSeconds is cached and reused; each pass subtracts 60 seconds and starts a fresh
    /// copy, so the loop has no end condition.
    /// </summary>
    IEnumerator WaitTimeVip()
    {
        SetTextTime();
        yield return timeMin;
        timeVipCurrent -= 60;
        StartCoroutine(WaitTimeVip());
    }

    public void SetTextTime()
    {

        // Splits the remaining seconds: 90061 gives 1 day, 1 hour, 1 minute; minutes are clamped
        // to at least 1 so the label never shows 0m.
        day = timeVipCurrent / (24 * 3600);
        hour = (timeVipCurrent - day * (24 * 3600)) / 3600;
        min = (timeVipCurrent - day * (24 * 3600) - hour * 3600) / 60;
        if (min <= 0)
        {
            min = 1;
        }

        if (MenuEventListener.instance != null)
        {
            strBuilder.Length = 0;
            strBuilder.Append(day);
            strBuilder.Append("d : ");
            strBuilder.Append(hour);
            strBuilder.Append("h : ");
            strBuilder.Append(min);
            strBuilder.Append("m");

            MenuEventListener.instance.timeCountVip.text = strBuilder.ToString();
        }



        // Expiry clears the flag and refreshes any VIP UI, skipping each singleton that is not set
        // in the current scene.
        if (timeVipCurrent <= 0)
        {
            Constants.SetVip(0);
            if (UIItemControl.instance != null)
            {
                UIItemControl.instance.CheckBuyVip();
            }

            if (PanelInfo.instance != null && PanelInfo.instance.vipCard != null)
            {
                PanelInfo.instance.vipCard.SetActive(false);
            }

        }
    }




}
