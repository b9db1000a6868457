using UnityEngine;
using System;
using System.Linq;

public class PlayerPrefController : Singleton<PlayerPrefController>
{
	private double lastInterval;
	private int timeEnergy = 60;
	private bool isAddEnergy;
	private float timeTemp;

	void Awake () {
		DontDestroyOnLoad(gameObject);
		Application.runInBackground = true;
	}

	void Start () {
		CheckResetReward ();
		LoadMissionData ();
		CheckRegenEnergy ();
		if(Constants.GetPushTime() == 1){
			LocalNotification.CancelAllNotifications();
			Constants.SetPushTime(0);
		}
		lastInterval = Time.realtimeSinceStartup;
	}
	
	public void CheckResetReward(){
		DateTime nowtime = DateTimeUtil.GetCurrentTime ();
		DateTime cachedtime = DateTimeUtil.NistTimeToDatetime (PlayerPrefs.GetFloat ("quitTime", 0));
		
		if (nowtime.Date >= cachedtime.Date.AddDays(1)) {			
			Constants.SetShowEnoughItem(Constants.GetShowEnoughItem() - 2);	
			Constants.SetReceiveCard1(0);
			Constants.SetReceiveCard2(0);
			Constants.SetWatchEnergy(0);
			Constants.SetWatchGold(0);
			Constants.SetWatchCrystal(0);
			Constants.SetCountSpin(Constants.GetCountSpin() + 1);
			// Reset invite
			Constants.ResetInviteReward();
			// Reset share
			Constants.ResetShare();
		}
	}

	public void CheckRegenEnergy () {
		Constants.energyToPlay.Value = Constants.GetEnergy(); 
		if (Constants.energyToPlay.Value < 100)
		{
			DateTime nowtime = DateTimeUtil.GetCurrentTime();
			DateTime cachedtime = DateTimeUtil.NistTimeToDatetime(PlayerPrefs.GetFloat("quitTime", 0));
			int numEnergy = (int)((nowtime - cachedtime).TotalSeconds / 180);
			if (numEnergy > 0)
			{
				if((Constants.energyToPlay.Value + numEnergy) <= 100) {
					Constants.energyToPlay.Value += numEnergy;
				} else {
					Constants.energyToPlay.Value = 100;
				}
				Constants.SetEnergy(Constants.energyToPlay.Value);
			}
		}		
	}

	// Load mission data from playerpref
	public void LoadMissionData(){
		Constants.getTodayMissionReward = PlayerPrefs.GetInt("getTodayMissionReward", 0);
		Constants.levelCompleteToday = PlayerPrefs.GetInt("levelCompleteToday", 0);
		Constants.socialFriendInviteToday = PlayerPrefs.GetInt("socialFriendInviteToday", 0);
		Constants.socialShareToday = PlayerPrefs.GetInt("socialShareToday", 0);
		Constants.enemyDestroyedToday = PlayerPrefs.GetInt("enemyDestroyedToday", 0);
		Constants.upgradeShipToday = PlayerPrefs.GetInt("upgradeShipToday", 0);
		Constants.energyUsedToday = PlayerPrefs.GetInt("energyUsedToday", 0);
		Constants.screenshotTakenToday = PlayerPrefs.GetInt("screenshotTakenToday", 0);
		Constants.onlineGiftOpenedToday.Value = PlayerPrefs.GetInt("onlineGiftOpenedToday", 0);
		Constants.isDropEngineToZeroToday = PlayerPrefs.GetInt("isDropEngineToZeroToday", 0);
		Constants.achievementRewardGetToday = PlayerPrefs.GetInt("achievementRewardGetToday", 0);
	}
	// Save mission data to playerpref
	public void SaveMissionData(){
		PlayerPrefs.SetInt("getTodayMissionReward", Constants.getTodayMissionReward);
		PlayerPrefs.SetInt("levelCompleteToday", Constants.levelCompleteToday);
		PlayerPrefs.SetInt("socialFriendInviteToday", Constants.socialFriendInviteToday);
		PlayerPrefs.SetInt("socialShareToday", Constants.socialShareToday);
		PlayerPrefs.SetInt("enemyDestroyedToday", Constants.enemyDestroyedToday);
		PlayerPrefs.SetInt("upgradeShipToday", Constants.upgradeShipToday);
		PlayerPrefs.SetInt("energyUsedToday", Constants.energyUsedToday);
		PlayerPrefs.SetInt("screenshotTakenToday", Constants.screenshotTakenToday);
		PlayerPrefs.SetInt("onlineGiftOpenedToday", Constants.onlineGiftOpenedToday);
		PlayerPrefs.SetInt("isDropEngineToZeroToday", Constants.isDropEngineToZeroToday);
		PlayerPrefs.SetInt("achievementRewardGetToday", Constants.achievementRewardGetToday);
	}

	public void SaveMissionToPlayerPrefs(){
		if (Constants.todayMissions != null && Constants.todayMissions.Length > 0) {
			PlayerPrefs.SetInt ("dailymissionNo", Constants.todayMissions.Count());
			for (int i = 0; i < Constants.todayMissions.Length; i++) {
				PlayerPrefs.SetInt ("dailymissionList" + i + "TemplateIndex", Constants.todayMissions [i].templateIndex);
				PlayerPrefs.SetInt ("dailymissionList" + i + "DoneCount", Constants.todayMissions [i].doneCount);
			}
		}
	}

	void Update () {		
		if (Constants.energyToPlay < 100)
		{		
			float time = Time.realtimeSinceStartup;
			EnergyTimeCounter(180 - (int)(time - lastInterval));
			if (time > (lastInterval + 180))
			{
				Constants.energyToPlay.Value ++;
				lastInterval = time;
				Constants.SaveEnergy();
				if (MenuEventListener.instance != null) {					
					MenuEventListener.instance.UpdateText ();
				}
				if (SelectLevelControl.instance != null) {
					SelectLevelControl.instance.UpdateText ();
				}
			}		
		}
	}

	private void EnergyTimeCounter(int time){
		if (MenuEventListener.instance != null) {
			MenuEventListener.instance.UpdateTxtCounter (time);
		}
		if (SelectLevelControl.instance != null) {
			SelectLevelControl.instance.UpdateTextEnergy (time);
		}
	}

	void OnApplicationQuit()
	{
		#if UNITY_IOS
		iosLocalnotify.NotifyTomorrow(1);
		#endif
		SaveTimeUpgradePlane ();
		SaveMissionData();
		SaveMissionToPlayerPrefs();
		PlayerPrefs.SetFloat("quitTime", DateTimeUtil.GetNistTimeInMilliseconds());
		DataManager.Instance.SaveData ();
		Constants.SetTimeX2Coin(Constants.currentTimeX2Coin);
		PlayerPrefs.SetString ("TimeSaveX2Coin", DateTime.Now.Ticks.ToString ());
	}
	
	void OnApplicationPause(bool onPause)
	{
		if(onPause) {
			#if UNITY_IOS
			iosLocalnotify.NotifyTomorrow(1);
			#endif
			
			int hour = DateTime.Now.Hour;
			int time = 0;
			if(hour < 7){
				time = 9-hour;
			}else if(hour >= 7 && hour <= 9){
				time = 1;
			}else if(hour >= 10 && hour <17){
				time = 19 - hour;
			}else if(hour >= 17 && hour <= 24){
				time = 1;
			}
			if(Constants.GetPushTime() == 0){
				LocalNotification.SendNotification(1, ParaSocial.timeNotification, "You're full of energy let's come back", "The Galaxy War waiting for you!", new Color32(0xff, 0x44, 0x44, 255), true, true, true, "app_icon",  LocalNotification.NotificationExecuteMode.Inexact);
				LocalNotification.SendNotification(2, time * 3600, "10 spacecraft cards is available for you to claim if you login RIGHT NOW!", "HAPPY HOUR", new Color32(0xff, 0x44, 0x44, 255), true, true, true, "app_icon",  LocalNotification.NotificationExecuteMode.Inexact);
				LocalNotification.SendNotification(3, time * 36000, "15 spacecraft cards is available for you to claim if you login RIGHT NOW!", "HAPPY HOUR", new Color32(0xff, 0x44, 0x44, 255), true, true, true, "app_icon",  LocalNotification.NotificationExecuteMode.Inexact);
				Constants.SetPushTime(1);
			}
			SaveTimeUpgradePlane ();
			SaveMissionData();
			SaveMissionToPlayerPrefs();
			PlayerPrefs.SetFloat("quitTime",  DateTimeUtil.GetNistTimeInMilliseconds());
			DataManager.Instance.SaveData ();
		} else if(Constants.GetPushTime() == 1){
			LocalNotification.CancelAllNotifications();
			Constants.SetPushTime(0);
		}
		Constants.SetTimeX2Coin(Constants.currentTimeX2Coin);
		PlayerPrefs.SetString ("TimeSaveX2Coin", DateTime.Now.Ticks.ToString ());
	}

	private void SaveTimeUpgradePlane(){
		int timeUpgrade = 0;
		if(Constants.GetPlaneUpgrading() != 0){
			if (PlayerPrefs.GetInt ("TimeUpgrade", 0) != 0) {
				timeUpgrade = PlayerPrefs.GetInt("TimeUpgrade", 0) - (int)ParaSocial.timeCountUpgrade;
			} else {
				int planeLevel = Constants.GetLevelPlane (Constants.GetPlaneUpgrading () - 1) < 8 ? Constants.GetLevelPlane (Constants.GetPlaneUpgrading () - 1) : 7;
					
				timeUpgrade = ParaSocial.TIME_UPGRADE [planeLevel] - (int)ParaSocial.timeCountUpgrade;
			}
			PlayerPrefs.SetInt("TimeUpgrade", timeUpgrade);
		}
	}
}
