using ALLATRO.Sdk.SecurityHelper;
using UnityEngine;

/// <summary>
/// The player's state. Every stored value has its own PlayerPrefs key, named after the value, with
/// the plane or level index appended for per-plane and per-level values (plane indexes 0 to 11,
/// level indexes 0 to 59). The SecuredInt values are the in-memory copies the screens work on; they
/// are read from PlayerPrefs when the class is first used, and the Save calls write them back.
/// </summary>
public static class Constants
{
    #region In-memory values
    public static SecuredInt lastCoin = new SecuredInt(GetGold());
    public static SecuredInt lastCrystal = new SecuredInt(GetCrystal());
    public static SecuredInt energyToPlay = new SecuredInt(GetEnergy());
    public static SecuredInt totalRocketClick = new SecuredInt(GetRocket());
    public static SecuredInt totalShieldClick = new SecuredInt(GetShield());
    public static SecuredInt totalSupportClick = new SecuredInt(GetSupport());
    public static SecuredInt onlineGiftOpenedToday = new SecuredInt(PlayerPrefs.GetInt("onlineGiftOpenedToday", 0));

    /// <summary>
    /// The selected plane, numbered 1 to 12; the per-plane Get/Set calls take currentPlane - 1.
    /// </summary>
    public static SecuredInt currentPlane = new SecuredInt(PlayerPrefs.GetInt("CurrentPlane", 1));

    /// <summary>
    /// The level to play: the one after the last completed, up to LV60.
    /// </summary>
    public static LEVEL currentLevel = (LEVEL)Mathf.Min(GetLevelCompleted() + 1, (int)LEVEL.LV60);

    /// <summary>
    /// Spins left; -1 means one free spin.
    /// </summary>
    public static int countSpin = GetCountSpin();

    /// <summary>
    /// Seconds of double gold left.
    /// </summary>
    public static float currentTimeX2Coin = PlayerPrefs.GetFloat("TimeX2Coin", 0);
    public static bool isX2Coin = currentTimeX2Coin > 0;

    /// <summary>
    /// Which reward the rewarded video that is playing grants.
    /// </summary>
    public static RewardedAdsType TypeTabTop;
    public static bool isReduce10Percent;
    public static bool isTutorialPause;
    public static bool won;
    public static bool isFire;

    /// <summary>
    /// Set by LoadJsonUpgrade once the balance data is loaded.
    /// </summary>
    public static bool isLoadData;
    #endregion

    #region Daily missions
    public static DailyMissionTemplate[] dailyMissionTempList;
    public static DailyMissionRewardTempalte[] dailyMissionRewardTempList;

    /// <summary>
    /// Today's missions, as PlayerPrefController last saved them.
    /// </summary>
    public static DailyMission[] todayMissions = LoadTodayMissions();

    public static int getTodayMissionReward;
    public static int levelCompleteToday;
    public static int socialFriendInviteToday;
    public static int socialShareToday;
    public static int enemyDestroyedToday;
    public static int upgradeShipToday;
    public static int energyUsedToday;
    public static int screenshotTakenToday;
    public static int isDropEngineToZeroToday;
    public static int achievementRewardGetToday;

    private static DailyMission[] LoadTodayMissions()
    {
        DailyMission[] missions = new DailyMission[PlayerPrefs.GetInt("dailymissionNo", 0)];
        for (int i = 0; i < missions.Length; i++)
        {
            missions[i] = new DailyMission();
            missions[i].templateIndex = PlayerPrefs.GetInt("dailymissionList" + i + "TemplateIndex", 0);
            missions[i].doneCount = PlayerPrefs.GetInt("dailymissionList" + i + "DoneCount", 0);
        }
        return missions;
    }

    /// <summary>
    /// A new day: today's friend invites count from 0 again.
    /// </summary>
    public static void ResetInviteReward()
    {
        socialFriendInviteToday = 0;
        PlayerPrefs.SetInt("socialFriendInviteToday", 0);
    }

    /// <summary>
    /// A new day: today's shares count from 0 again.
    /// </summary>
    public static void ResetShare()
    {
        socialShareToday = 0;
        PlayerPrefs.SetInt("socialShareToday", 0);
    }
    #endregion

    #region Gold, crystal and energy
    /// <summary>
    /// Adds to the in-memory gold; SaveCoin stores it.
    /// </summary>
    public static void AddCoin(int number)
    {
        lastCoin.Value += number;
    }

    public static void SaveCoin()
    {
        SetGold(lastCoin.Value);
    }

    public static int GetGold()
    {
        return PlayerPrefs.GetInt("Gold", 0);
    }

    public static void SetGold(int value)
    {
        PlayerPrefs.SetInt("Gold", value);
    }

    public static void AddCrystal(int number)
    {
        lastCrystal.Value += number;
    }

    public static void SaveCrystal()
    {
        PlayerPrefs.SetInt("Crystal", lastCrystal.Value);
    }

    public static int GetCrystal()
    {
        return PlayerPrefs.GetInt("Crystal", 0);
    }

    public static void AddEnergy(int number)
    {
        energyToPlay.Value += number;
    }

    public static void SaveEnergy()
    {
        SetEnergy(energyToPlay.Value);
    }

    /// <summary>
    /// A new player starts with full energy (100).
    /// </summary>
    public static int GetEnergy()
    {
        return PlayerPrefs.GetInt("Energy", 100);
    }

    public static void SetEnergy(int value)
    {
        PlayerPrefs.SetInt("Energy", value);
    }
    #endregion

    #region Items
    public static int GetRocket()
    {
        return PlayerPrefs.GetInt("Rocket", 0);
    }

    public static void SetRocket(int value)
    {
        PlayerPrefs.SetInt("Rocket", value);
    }

    public static int GetShield()
    {
        return PlayerPrefs.GetInt("Shield", 0);
    }

    public static void SetShield(int value)
    {
        PlayerPrefs.SetInt("Shield", value);
    }

    public static int GetSupport()
    {
        return PlayerPrefs.GetInt("Support", 0);
    }

    public static void SetSupport(int value)
    {
        PlayerPrefs.SetInt("Support", value);
    }

    /// <summary>
    /// Item levels count from 1, as plane levels do.
    /// </summary>
    public static int GetLevelMissile()
    {
        return PlayerPrefs.GetInt("LevelMissile", 1);
    }

    public static void SetLevelMissile(int value)
    {
        PlayerPrefs.SetInt("LevelMissile", value);
    }

    public static int GetLevelSupport()
    {
        return PlayerPrefs.GetInt("LevelSupport", 1);
    }

    public static void SetLevelSupport(int value)
    {
        PlayerPrefs.SetInt("LevelSupport", value);
    }

    public static int GetLevelShield()
    {
        return PlayerPrefs.GetInt("LevelShield", 1);
    }

    public static void SetLevelShield(int value)
    {
        PlayerPrefs.SetInt("LevelShield", value);
    }
    #endregion

    #region Planes
    /// <summary>
    /// 1 when the plane at that index is unlocked. Plane 1 (index 0) starts unlocked.
    /// </summary>
    public static int GetLockPlane(int plane)
    {
        return PlayerPrefs.GetInt("LockPlane" + plane, plane == 0 ? 1 : 0);
    }

    public static void SetLockPlane(int plane, int value)
    {
        PlayerPrefs.SetInt("LockPlane" + plane, value);
    }

    /// <summary>
    /// Upgrade level, 1 to 8, as LoadJsonUpgrade's level lookups take it.
    /// </summary>
    public static int GetLevelPlane(int plane)
    {
        return PlayerPrefs.GetInt("LevelPlane" + plane, 1);
    }

    public static void SetLevelPlane(int plane, int value)
    {
        PlayerPrefs.SetInt("LevelPlane" + plane, value);
    }

    /// <summary>
    /// Rank, 0 to 4, an index into the plane's rank list.
    /// </summary>
    public static int GetLevelRankPlane(int plane)
    {
        return PlayerPrefs.GetInt("LevelRankPlane" + plane, 0);
    }

    public static void SetLevelRankPlane(int plane, int value)
    {
        PlayerPrefs.SetInt("LevelRankPlane" + plane, value);
    }

    public static int GetCardCollectPlane(int plane)
    {
        return PlayerPrefs.GetInt("CardCollectPlane" + plane, 0);
    }

    public static void SetCardCollectPlane(int plane, int value)
    {
        PlayerPrefs.SetInt("CardCollectPlane" + plane, value);
    }

    /// <summary>
    /// The number (1 to 12) of the plane being upgraded, 0 when none is.
    /// </summary>
    public static int GetPlaneUpgrading()
    {
        return PlayerPrefs.GetInt("PlaneUpgrading", 0);
    }

    public static void SetPlaneUpgrading(int value)
    {
        PlayerPrefs.SetInt("PlaneUpgrading", value);
    }
    #endregion

    #region Levels
    public static int GetHighScore(int level)
    {
        return PlayerPrefs.GetInt("HighScore" + level, 0);
    }

    public static void SetHighScore(int level, int value)
    {
        PlayerPrefs.SetInt("HighScore" + level, value);
    }

    public static int GetLevelStar(int level)
    {
        return PlayerPrefs.GetInt("LevelStar" + level, 0);
    }

    public static void SetLevelStar(int level, int value)
    {
        PlayerPrefs.SetInt("LevelStar" + level, value);
    }

    public static int GetTotalHighScore()
    {
        return PlayerPrefs.GetInt("TotalHighScore", 0);
    }

    public static void SetTotalHighScore(int value)
    {
        PlayerPrefs.SetInt("TotalHighScore", value);
    }

    /// <summary>
    /// How many levels are completed, 0 for a new player.
    /// </summary>
    public static int GetLevelCompleted()
    {
        return PlayerPrefs.GetInt("LevelCompleted", 0);
    }

    public static void SetLevelCompleted(int value)
    {
        PlayerPrefs.SetInt("LevelCompleted", value);
    }
    #endregion

    #region Rewards and purchases
    public static int GetCountSpin()
    {
        return PlayerPrefs.GetInt("CountSpin", 0);
    }

    public static void SetCountSpin(int value)
    {
        PlayerPrefs.SetInt("CountSpin", value);
    }

    public static void SetTimeX2Coin(float value)
    {
        PlayerPrefs.SetFloat("TimeX2Coin", value);
    }

    /// <summary>
    /// 1 while the energy notifications are scheduled.
    /// </summary>
    public static int GetPushTime()
    {
        return PlayerPrefs.GetInt("PushTime", 0);
    }

    public static void SetPushTime(int value)
    {
        PlayerPrefs.SetInt("PushTime", value);
    }

    public static int GetVip()
    {
        return PlayerPrefs.GetInt("Vip", 0);
    }

    public static void SetVip(int value)
    {
        PlayerPrefs.SetInt("Vip", value);
    }

    public static int GetShowEnoughItem()
    {
        return PlayerPrefs.GetInt("ShowEnoughItem", 0);
    }

    public static void SetShowEnoughItem(int value)
    {
        PlayerPrefs.SetInt("ShowEnoughItem", value);
    }

    public static void SetOneTimePurchase(int value)
    {
        PlayerPrefs.SetInt("OneTimePurchase", value);
    }

    public static void SetReceiveCard1(int value)
    {
        PlayerPrefs.SetInt("ReceiveCard1", value);
    }

    public static void SetReceiveCard2(int value)
    {
        PlayerPrefs.SetInt("ReceiveCard2", value);
    }

    public static void SetWatchEnergy(int value)
    {
        PlayerPrefs.SetInt("WatchEnergy", value);
    }

    public static void SetWatchGold(int value)
    {
        PlayerPrefs.SetInt("WatchGold", value);
    }

    public static void SetWatchCrystal(int value)
    {
        PlayerPrefs.SetInt("WatchCrystal", value);
    }

    /// <summary>
    /// 1 once the combo of that name is bought.
    /// </summary>
    public static int GetBuyComboAll()
    {
        return PlayerPrefs.GetInt("BuyComboAll", 0);
    }

    public static int GetBuyComboDW()
    {
        return PlayerPrefs.GetInt("BuyComboDW", 0);
    }

    public static int GetBuyComboSharp()
    {
        return PlayerPrefs.GetInt("BuyComboSharp", 0);
    }

    /// <summary>
    /// 1 when the achievement at that index is done.
    /// </summary>
    public static int GetAchievementProcess(int index)
    {
        return PlayerPrefs.GetInt("AchievementProcess" + index, 0);
    }

    /// <summary>
    /// Marks achievement number n (counted from 1) done, that is index n - 1.
    /// </summary>
    public static void SaveAchievement(int number)
    {
        PlayerPrefs.SetInt("AchievementProcess" + (number - 1), 1);
    }
    #endregion
}
