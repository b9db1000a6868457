/*
 * Connects the game to Google Play Games services for sign-in, achievements, a leaderboard and
 * cloud saves, and checks YouTube subscriptions over HTTP. Awake must configure and activate the
 * Play Games platform before Start signs the user in through Social.localUser. SaveGame gathers
 * progress from Constants into a SaveData object and writes it to the "MySaveGame" snapshot, and
 * LoadGame reads that snapshot back into Constants. Each saved-game step runs only for a signed-in
 * user and is asynchronous. ReadSaveGame's open callback stores the snapshot metadata in
 * currentGame before any write or binary read uses it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi;
using System.Text;
using BestHTTP;
using LitJson;

public class PlayGameServiceManager : Singleton<PlayGameServiceManager>
{
	public string androidApiKey;
	public string iOSApiKey;
	/// <summary>
	/// Reused for every subscription URL and created in Start, so CheckYoutubeSubscription must not
	/// run before Start.
	/// </summary>
	private StringBuilder strBuilder;
	/// <summary>
	/// Chosen once in Awake from androidApiKey or iOSApiKey, depending on the running platform.
	/// </summary>
	private string APIKey;
	private float time;
	/// <summary>
	/// Metadata of the most recently opened snapshot, set by the open callbacks in SaveGame and
	/// LoadGame.
	/// </summary>
	private ISavedGameMetadata currentGame;
	string accessToken = string.Empty;
	private float CheckInfoIntervalTime = 1;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);

		// Saved games must be enabled in this configuration, or the SavedGame client used below
		// cannot open or commit snapshots.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
			.Build();
		// InitializeInstance must come before Activate; Activate makes Play Games the active
		// Social platform, so later Social calls go to Google Play.
		GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		GooglePlayGames.PlayGamesPlatform.Activate();

		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			APIKey = iOSApiKey.Trim ();
		} else {
			APIKey = androidApiKey.Trim ();
		}
	}
	void Start()
	{
		// Signs in once at startup and only logs the result; Authenticate lets other code sign in
		// again and receive the result.
		Social.localUser.Authenticate (delegate(bool success) {
			Debug.Log ("Login Google Play : " + success);
		});
		strBuilder = new StringBuilder ();
	}

	void Update()
	{
	}

	public void Authenticate(Action<bool> callback)
	{
		Social.localUser.Authenticate (callback);
	}

	/// <summary>
	/// Maps ids 1 to 15 onto achievement identifiers. Any other id leaves str_id as string.Empty,
	/// which is still passed to ReportProgress. The default of 100 percent reports the achievement
	/// as fully complete.
	/// </summary>
	public void UpdateAchievement(int id, float progressPercent = 100, Action<bool> callback = null)
	{
		Debug.Log ("call UpdateAchievement : ");
		string str_id = string.Empty;
		switch (id) {
		case 1:
			str_id = "YOUR_ACHIEVEMENT_ID_1";
			break;
		case 2:
			str_id = "YOUR_ACHIEVEMENT_ID_2";
			break;
		case 3:
			str_id = "YOUR_ACHIEVEMENT_ID_3";
			break;
		case 4:
			str_id = "YOUR_ACHIEVEMENT_ID_4";
			break;
		case 5:
			str_id = "YOUR_ACHIEVEMENT_ID_5";
			break;
		case 6:
			str_id = "YOUR_ACHIEVEMENT_ID_6";
			break;
		case 7:
			str_id = "YOUR_ACHIEVEMENT_ID_7";
			break;
		case 8:
			str_id = "YOUR_ACHIEVEMENT_ID_8";
			break;
		case 9:
			str_id = "YOUR_ACHIEVEMENT_ID_9";
			break;
		case 10:
			str_id = "YOUR_ACHIEVEMENT_ID_10";
			break;
		case 11:
			str_id = "YOUR_ACHIEVEMENT_ID_11";
			break;
		case 12:
			str_id = "YOUR_ACHIEVEMENT_ID_12";
			break;
		case 13:
			str_id = "YOUR_ACHIEVEMENT_ID_13";

			break;
		case 14:
			str_id = "YOUR_ACHIEVEMENT_ID_14";
			break;
		case 15:
			str_id = "YOUR_ACHIEVEMENT_ID_15";
			break;
		}

		// Wrapping the callback lets callers pass null without a check at the call site.
		Social.ReportProgress (str_id, progressPercent, delegate(bool b) {
			if(callback != null)
			callback(b);
		});

	}
	
	/// <summary>
	/// Has the Action&lt;bool&gt; shape, so it can be passed as the callback to UpdateAchievement
	/// or Authenticate.
	/// </summary>
	public void AchievementProgressCallback(bool result)
	{
		Debug.Log ("update achievement Poregress : " + result);
	}
	
	public void GetLeaderboardData()
	{
		// Requests up to 100 all-time public scores in a window centred on the player's own rank.
		GooglePlayGames.PlayGamesPlatform.Instance.LoadScores (
			"YOUR_LEADERBOARD_ID",
			LeaderboardStart.PlayerCentered,
			100,
			LeaderboardCollection.Public,
			LeaderboardTimeSpan.AllTime,
			(data) => {
			});
	}

	public void SaveHighScore(int newHighscore)
	{
		Social.ReportScore (newHighscore, "YOUR_LEADERBOARD_ID", (bool success) => {
		});
	}
	
	/// <summary>
	/// Opens the snapshot named filename, reading from the cache or the network. Conflicting
	/// versions are settled by keeping the one with the longest played time. If the user is not
	/// signed in, nothing is opened and callback is never called.
	/// </summary>
	void ReadSaveGame(string filename, Action<SavedGameRequestStatus, ISavedGameMetadata> callback){
		if (Social.localUser.authenticated)
		{
			ISavedGameClient savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.OpenWithAutomaticConflictResolution(filename,
				DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, callback);
		}
	}
	
	/// <summary>
	/// Commits savedData to an already opened snapshot. Each commit adds one minute to the stored
	/// played time, for example 12 to 13 minutes. This keeps a later write ahead under the
	/// UseLongestPlaytime rule that ReadSaveGame uses.
	/// </summary>
	void WriteSaveGame(ISavedGameMetadata game,byte[] savedData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback){
		if (Social.localUser.authenticated)
		{
			SavedGameMetadataUpdate updatedMetadata =
				new SavedGameMetadataUpdate.Builder()
					.WithUpdatedPlayedTime(
						TimeSpan.FromMinutes(game.TotalTimePlayed.TotalMinutes+1))
						.WithUpdatedDescription("Saved at: " + DateTime.Now)
						.Build();
			ISavedGameClient savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.CommitUpdate(game, updatedMetadata, savedData, callback);
		}
	}
	public void SaveGame()
	{
		if (Social.localUser.authenticated)
		{
			// The three callbacks below only log the status. readCallback also records the opened
			// snapshot and starts a binary read.
			Action<SavedGameRequestStatus, ISavedGameMetadata> writeCallback =
				(SavedGameRequestStatus status, ISavedGameMetadata game) =>
			{
				switch(status)
				{
				case SavedGameRequestStatus.Success:
					Debug.Log("writeCallback success");
					break;
				case SavedGameRequestStatus.BadInputError:
					Debug.Log("writeCallback BadInputError");
					break;
				case SavedGameRequestStatus.InternalError:
					Debug.Log("writeCallback InternalError");
					break;
				case SavedGameRequestStatus.TimeoutError:
					Debug.Log("writeCallback TimeoutError");
					break;
				case SavedGameRequestStatus.AuthenticationError:
					Debug.Log("writeCallback AuthenticationError");
					break;
				}
			};
			
			Action<SavedGameRequestStatus, byte[]> readBinaryCallback =
				(SavedGameRequestStatus status, byte[] data) =>
			{
				switch(status)
				{
				case SavedGameRequestStatus.Success:
					Debug.Log("readBinaryCallback success");
					break;
				case SavedGameRequestStatus.BadInputError:
					Debug.Log("readBinaryCallback BadInputError");
					break;
				case SavedGameRequestStatus.InternalError:
					Debug.Log("readBinaryCallback InternalError");
					break;
				case SavedGameRequestStatus.TimeoutError:
					Debug.Log("readBinaryCallback TimeoutError");
					break;
				case SavedGameRequestStatus.AuthenticationError:
					Debug.Log("readBinaryCallback AuthenticationError");
					break;
				}
			};
			
			Action<SavedGameRequestStatus, ISavedGameMetadata> readCallback =
				(SavedGameRequestStatus status, ISavedGameMetadata game) =>
			{
				switch(status)
				{
				case SavedGameRequestStatus.Success:
					Debug.Log("readCallback success");
					break;
				case SavedGameRequestStatus.BadInputError:
					Debug.Log("readCallback BadInputError");
					break;
				case SavedGameRequestStatus.InternalError:
					Debug.Log("readCallback InternalError");
					break;
				case SavedGameRequestStatus.TimeoutError:
					Debug.Log("readCallback TimeoutError");
					break;
				case SavedGameRequestStatus.AuthenticationError:
					Debug.Log("readCallback AuthenticationError");
					break;
				}
				
				if(status==SavedGameRequestStatus.Success){	
					currentGame = game;
					GooglePlayGames.PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, readBinaryCallback);
				}
			};
			
			// Captures the current progress at call time, before the asynchronous open, so later
			// changes in Constants are not included.
			SaveData saveData = new SaveData ()
			{
				rocket = Constants.GetRocket(),
				shield = Constants.GetShield(),
				support = Constants.GetSupport(),
				
				levelCompleted = Constants.GetLevelCompleted(),
				highScore = Constants.GetTotalHighScore(),
				gold = Constants.GetGold(),
				energy = Constants.GetEnergy(),
				crystal  = Constants.GetCrystal(),
				levelMissile = Constants.GetLevelMissile(),
				levelSupport = Constants.GetLevelSupport(),
				levelShield = Constants.GetLevelShield(),
			};
			
			// Ten plane slots and sixty level slots are written here, and LoadGame reads exactly
			// these indices back, so both counts must stay in step.
			saveData.levelPlane = new int[10];
			saveData.lockPlane = new int[10];
			for (int i = 0; i < 10; i++) {
				saveData.levelPlane [i] = Constants.GetLevelPlane (i);
				saveData.lockPlane [i] = Constants.GetLockPlane (i);
			}
			
			saveData.levelScore = new int[60];
			saveData.starLevel = new int[60];
			for (int i = 0; i < 60; i++) {
				saveData.levelScore [i] = Constants.GetHighScore (i);
				saveData.starLevel [i] = Constants.GetLevelStar (i);
			}
			
			// The snapshot is always stored under "MySaveGame", the same name LoadGame opens, and
			// written once the open has given its metadata.
			ReadSaveGame("MySaveGame", (SavedGameRequestStatus status, ISavedGameMetadata game) => {
				// readCallback runs first so currentGame is set to the opened snapshot before
				// WriteSaveGame commits to it.
				readCallback(status, game);
				if (status == SavedGameRequestStatus.Success)
					WriteSaveGame(currentGame,SaveData.ToBytes(saveData),writeCallback);
			});
			
		}
	}
	
	/// <summary>
	/// Restores progress from the "MySaveGame" snapshot into Constants. LoadFinishcallback is
	/// called only once the binary read finishes. It is not called if the user is not signed in or
	/// if opening the snapshot fails.
	/// </summary>
	public void LoadGame(Action<SavedGameRequestStatus> LoadFinishcallback)
	{
		try {
			if (Social.localUser.authenticated) {
				Action<SavedGameRequestStatus, byte[]> readBinaryCallback = (SavedGameRequestStatus status, byte[] data) => {
					if (status == SavedGameRequestStatus.Success) {
						try
					{
							SaveData loadedInfo = SaveData.FromBytes (data);
							Constants.SetRocket (loadedInfo.rocket);
							Constants.SetShield (loadedInfo.shield);
							Constants.SetSupport (loadedInfo.support);
								
							// Coin, crystal and energy are set on their live values first, then
							// the Save calls persist them.
							Constants.lastCoin.Value = loadedInfo.gold;
							Constants.lastCrystal.Value = loadedInfo.crystal;
							Constants.energyToPlay.Value = loadedInfo.energy;
							Constants.SaveCoin();
							Constants.SaveCrystal();
							Constants.SaveEnergy();
							Constants.SetTotalHighScore (loadedInfo.highScore);
							Constants.SetLevelCompleted (loadedInfo.levelCompleted);
							Constants.SetLevelMissile (loadedInfo.levelMissile);
							Constants.SetLevelSupport (loadedInfo.levelSupport);
							Constants.SetLevelShield (loadedInfo.levelShield);
								
							for (int i = 0; i < 10; i++) {
								Constants.SetLevelPlane (i, loadedInfo.levelPlane [i]);
								Constants.SetLockPlane (i, loadedInfo.lockPlane [i]);
							}
								
							for (int i = 0; i < 60; i++) {
								Constants.SetHighScore (i, loadedInfo.levelScore [i]);
								Constants.SetLevelStar (i, loadedInfo.starLevel [i]);
							}
							}
							catch(System.Exception e)
							{
							Debug.LogError("Failed to read binary data: " + e);
							}
						}
					
						// Runs for both success and failure of the binary read, so the caller
						// always learns its status.
						LoadFinishcallback.Invoke(status);
				};
					
					Action<SavedGameRequestStatus, ISavedGameMetadata> readCallback = (SavedGameRequestStatus status, ISavedGameMetadata game) => {
						if (status == SavedGameRequestStatus.Success) {
							currentGame = game;
							GooglePlayGames.PlayGamesPlatform.Instance.SavedGame.ReadBinaryData (game, readBinaryCallback);
						}
					};
					
					ReadSaveGame("MySaveGame", readCallback);
				}
		} catch  {
		}
	}

	/// <summary>
	/// Lists every saved game through the callback. The "LoadSaveGame" flag records only whether
	/// the user was signed in when the request started, not whether the fetch succeeded.
	/// </summary>
	public void GetAllSavedGames(Action<SavedGameRequestStatus,List<ISavedGameMetadata>> getAllSavedGameCallback)
	{
		try {
			if (Social.localUser.authenticated) {
				GooglePlayGames.PlayGamesPlatform.Instance.SavedGame.FetchAllSavedGames (DataSource.ReadCacheOrNetwork, getAllSavedGameCallback);
					PlayerPrefs.SetInt ("LoadSaveGame", 1);
			} else {
					PlayerPrefs.SetInt ("LoadSaveGame", 0);
			}
		} catch  {
		}
	}
		
		// Check if user subscribed
		public void CheckYoutubeSubscription(string channelId)
		{
			// Setting Length to 0 clears the shared builder so each request starts with an empty
			// URL.
			strBuilder.Length = 0;
			// Asks the YouTube Data API v3 for the signed-in user's subscriptions to channelId. A
			// non-empty result means the user is subscribed.
			strBuilder.Append ("https://www.googleapis.com/youtube/v3/subscriptions?part=id&forChannelId=");
			strBuilder.Append (channelId);
			strBuilder.Append ("&mine=true");
			strBuilder.Append ("&key=");
			strBuilder.Append (APIKey);		
			strBuilder.Append ("&access_token=");
			strBuilder.Append (accessToken);	

			Debug.Log ("CheckYoutubeSubscription channel :" + channelId);

			// BestHTTP sends the GET asynchronously, and CheckYoutubeSubscriptionCallback receives
			// the result.
			HTTPRequest request = new HTTPRequest (new Uri (strBuilder.ToString()), HTTPMethods.Get, CheckYoutubeSubscriptionCallback);
			request.Send ();
		}

		void CheckYoutubeSubscriptionCallback(HTTPRequest request, HTTPResponse response)
		{
			// No response comes when the request fails at network level or times out.
			if (response == null) {
				Debug.Log ("CheckYoutubeSubscriptionCallback : " + request.State);
				return;
			}
			// Only logs the outcome. The subscription result in response.Data is not parsed here.
			Debug.Log ("CheckYoutubeSubscriptionCallback : " + response.IsSuccess + " : Message : " + 
				response.Message + "StatusCode: " + response.StatusCode + "Data: " + response.Data);
		}

}
