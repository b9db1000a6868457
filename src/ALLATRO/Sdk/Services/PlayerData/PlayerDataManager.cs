/*
 * Runs player data loading, saving and conflict resolution as one persistent Unity component
 * registered with SdkManager. Awake creates the local and remote controllers, the resolver and the
 * callback controller, so RegisterListener and Initialize only work after it. Initialize copies
 * the cached user id and access token from the authentication manager and loads local data, and
 * every later load or save checks those two values first. OnLoadDataFromServer and
 * OnSaveDataToServer take a success flag and a status code for a remote load or save, and turn
 * them into listener callbacks.
 */
using ALLATRO.Sdk.Services.Interfaces;
using ALLATRO.Sdk.Services.Interfaces.Callbacks;
using ALLATRO.Sdk.Services.Manager;
using ALLATRO.Sdk.Utils;
using System;
using UnityEngine;

namespace ALLATRO.Sdk.Services.PlayerData
{
    public class PlayerDataManager : MonoBehaviour, IPlayerDataManager, IG2Service
    {
        public string password = "<password>";
        public string saltKey = "<salt-key>";

        /// <summary>
        /// userId and accessToken are set only by Initialize, and only together when both are
        /// valid. IsInitialized tests the same condition, so a failed Initialize leaves the earlier
        /// values in place.
        /// </summary>
        private long userId;
        private string accessToken;

        private int playerId;

        private LocalDataController localDataController;
        private RemoteDataController remoteDataController;
        private DataResolver dataResolver;
        private CallbackController callbackController;

        #region IPlayerDataManager
        public void RegisterListener(Action<int, object> onLoad, Action<int> onSave, Action<object, object> onDataConflict)
        {
            // The listeners are held by the callback controller, which exists only after Awake, so
            // calling this earlier throws a null reference.
            callbackController.RegisterListener(onLoad, onSave, onDataConflict);
        }

        /// <summary>
        /// Initialize Service. Must be call this method for using PlayerData Service
        /// </summary>
        /// <param name="playerId">playerId is Account UserId or not. Default value is Server UserId </param> 
        public void Initialize(int playerId = 0)
        {
            var cachedUserId = SdkManager.Instance.AuthenticationManager.GetCachedUserId();
            var cachedAccessToken = SdkManager.Instance.AuthenticationManager.GetCachedAccessToken();
            // A positive user id and a non-empty token are both required. Otherwise nothing is
            // stored and the fields keep their previous values, which are zero and null on first
            // use.
            if (cachedUserId > 0 && !string.IsNullOrEmpty(cachedAccessToken))
            {
                this.userId = cachedUserId;
                this.accessToken = cachedAccessToken;
                this.playerId = playerId;

                G2Logger.Log(string.Format("Initialize PlayerDataManagerService success: userId={0}, playerId={1}", this.userId, this.playerId));
                // Local data is read as soon as the ids are known, so the local snapshot is there
                // for later load failures and conflict checks.
                this.localDataController.Load(this.userId, this.playerId);
            }
            else
            {
                G2Logger.Log("Initialize PlayerDataManagerService fail: input params is invalid");
            }
        }

        /// <summary>
        /// Start Load PlayerData
        /// </summary>
        public void LoadPlayerData()
        {
            if (IsInitialized())
            {
                // When initialized, this method raises no load callback itself; the load listeners
                // are called from OnLoadDataFromServer.
                this.remoteDataController.Load(this.accessToken, this.playerId);
            }
            else
            {
                G2Logger.Log("Load player data failed: user isn't logged in");
                // The listener still receives the local snapshot alongside the NOT_INITIALIZED
                // code.
                this.callbackController.OnLoad(DataStatusCode.NOT_INITIALIZED, this.localDataController.GetSnapshot());
            }
        }

        /// <summary>
        /// Start Save PlayerData
        /// </summary>
        /// <param name="playerData">Sampe Object or Dictionary</param>
        public void SavePlayerData(object playerData)
        {
            if (IsInitialized())
            {
                if (playerData != null)
                {
                    try
                    {
                        string raw;
                        // The remote save runs only when the local save reports success, and it
                        // sends the exact raw text the local save wrote. Data equal to the stored
                        // copy is not sent: it is saved if that copy is synced, else not.
                        if (this.localDataController.Save(playerData, userId, playerId, out raw))
                        {
                            // An exception from either save lands in the catch below and is
                            // reported as INVALID_PARAMS.
                            this.remoteDataController.Save(raw, accessToken);
                        }
                        else
                        {
                            // IsLocalDataChanged picks the code: false gives SUCCESS with no
                            // request sent, and true gives DATA_SAVE_FAILED.
                            this.callbackController.OnSave(IsLocalDataChanged() ? DataStatusCode.DATA_SAVE_FAILED : SdkReturnCode.SUCCESS);
                        }
                    }
                    catch (Exception e)
                    {
                        G2Logger.Log("Save player data failed: " + e);
                        this.callbackController.OnSave(DataStatusCode.INVALID_PARAMS);
                    }
                }
                else
                {
                    G2Logger.Log("Save player data failed: Input player data is null");
                    this.callbackController.OnSave(DataStatusCode.INVALID_PARAMS);
                }
            }
            else
            {
                G2Logger.Log("Save player data failed: user isn't logged in");
                this.callbackController.OnSave(DataStatusCode.NOT_INITIALIZED);
            }
        }

        /// <summary>
        /// Resolve conflict between Local data and Remote data
        /// </summary>
        /// <param name="selectedData">DataId is Local or Remote data</param>
        public void ResolveConflict(DataId selectedData)
        {
            // No initialization check is made here, and an exception is only logged, with no
            // listener called.
            try
            {
                // Choosing LOCAL uploads the local snapshot with the access token. Any other
                // DataId value hands the remote snapshot to the local controller.
                if (selectedData == DataId.LOCAL)
                {
                    this.remoteDataController.Resolve(localDataController.GetSnapshot(), accessToken);
                    G2Logger.Log("Resolve by local snapshot");
                }
                else
                {
                    this.localDataController.Resolve(remoteDataController.GetSnapshot());
                    G2Logger.Log("Resolve by remote snapshot");
                }
            }
            catch (Exception e)
            {
                G2Logger.Log("Resolve player data conflict failed: " + e);
            }
        }
        #endregion

        private void Awake()
        {
            // The first instance becomes the singleton, survives scene loads, registers as the
            // PLAYER_DATA service and builds its controllers. Later copies destroy their whole
            // game object.
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(this);
                SdkManager.Instance.RegisterService(ServiceType.PLAYER_DATA, this);
                InitComponent();
            }
            else if (this != Instance)
            {
                Destroy(this.gameObject);
            }
        }

        private void OnDestroy()
        {
            SdkManager.Instance.UnregisterService(ServiceType.PLAYER_DATA, this);
        }

        #region Internal
        // Create component
        private void InitComponent()
        {
            this.localDataController = new LocalDataController(this);
            this.remoteDataController = new RemoteDataController(this);
            this.dataResolver = new DataResolver(this);
            this.callbackController = new CallbackController();
        }

        public void OnLoadDataFromServer(bool isSuccess, int statusCode)
        {
            // Both snapshots are read before the outcome is checked, because the failure branch
            // reports the local one and the conflict branch needs both.
            var localSnapshot = this.localDataController.GetSnapshot();
            var remoteSnapshot = this.remoteDataController.GetSnapshot();
            if (isSuccess)
            {
                Snapshot finalSnapshot;
                // When the resolver returns true, its final snapshot is stored locally and sent to
                // the load listener with SUCCESS. When it returns false, nothing is stored, no
                // load callback runs, and only the conflict listener is called, so the choice is
                // left to ResolveConflict.
                if (this.dataResolver.ResolveData(localSnapshot, remoteSnapshot, out finalSnapshot))
                {
                    this.localDataController.OnLoadDataFromServerSuccess(finalSnapshot);
                    this.callbackController.OnLoad(SdkReturnCode.SUCCESS, finalSnapshot);
                }
                else
                {
                    // Have conflict, need to listen callback from customer to decide use what
                    this.callbackController.OnDataConflict(localSnapshot, remoteSnapshot);
                }
            }
            else
            {
                // A failed remote load passes the server status code through, with the local
                // snapshot as the data.
                this.callbackController.OnLoad(statusCode, localSnapshot);
            }
        }

        public void OnSaveDataToServer(bool isSuccess, int statusCode)
        {
            if (isSuccess)
            {
                // Only a successful upload is reported to the local controller. A failure leaves
                // local state alone and forwards the status code.
                this.localDataController.OnSaveDataToServerSuccess();
                this.callbackController.OnSave(SdkReturnCode.SUCCESS);
            }
            else
            {
                this.callbackController.OnSave(statusCode);
            }
        }

        public bool IsLocalDataChanged()
        {
            // SavePlayerData reads this to choose between SUCCESS and DATA_SAVE_FAILED when the
            // local save declines.
            return this.localDataController.IsLocalDataChanged;
        }

        private bool IsInitialized()
        {
            return userId > 0 && !string.IsNullOrEmpty(accessToken);
        }

        /// <summary>
        /// Private singleton slot, set only by the first Awake and compared against in later ones.
        /// </summary>
        private static PlayerDataManager Instance { get; set; }
        #endregion
    }
}
