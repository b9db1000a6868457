/*
 * Keeps the device copy of a player's save as an encrypted JSON Snapshot, with a flag saying
 * whether that copy holds changes the server has not yet confirmed. Load must run before Save or
 * Resolve, because it creates the per-user profile entries that SaveToCache writes to. Save raises
 * the version only when the serialized data differs, and returns the JSON for the upload. Resolve
 * and OnLoadDataFromServerSuccess adopt a chosen snapshot with the flag cleared.
 * OnSaveDataToServerSuccess clears the flag after an upload.
 */
using ALLATRO.Sdk.PlayerPrefsHelper;
using ALLATRO.Sdk.SecurityHelper;
using ALLATRO.Sdk.Services.Interfaces;
using ALLATRO.Sdk.Utils;
using Newtonsoft.Json;
using System;

namespace ALLATRO.Sdk.Services.PlayerData
{
    public class LocalDataController : DataController
    {
        /// <summary>
        /// Built from the manager's password and salt, and shared by both profile entries.
        /// </summary>
        private DataEncryption dataEncryption;

        private StringProfileData cachedPlayerData;
        private BoolProfileData isLocalDataChanged;

        private Snapshot localSnapshot;

        public LocalDataController(PlayerDataManager manager) : base(manager)
        {
            dataEncryption = new DataEncryption(manager.password, manager.saltKey);
        }

        public bool IsLocalDataChanged
        {
            get { return isLocalDataChanged; }
        }

        public override Snapshot GetSnapshot()
        {
            return localSnapshot;
        }

        public void Load(long userId, int playerId)
        {
            // The keys end in the user id, so each account on the device has its own cached data
            // and flag.
            cachedPlayerData = new StringProfileData(PlayerDataConstants.CACHED_PLAYER_DATA_KEY + userId, string.Empty, dataEncryption);
            isLocalDataChanged = new BoolProfileData(PlayerDataConstants.IS_LOCAL_DATA_CHANGED_KEY + userId, true, dataEncryption);
            // Stored data that will not parse or fails IsValid for this user and player leaves the
            // local snapshot null.
            localSnapshot = ConvertToSnapshot(cachedPlayerData.data, userId, playerId);
        }

        /// <summary>
        /// Returns false and leaves dataToSave null when the data matches the current snapshot, so
        /// an unchanged save uploads nothing.
        /// </summary>
        public bool Save(System.Object playerData, long userId, int playerId, out string dataToSave)
        {
            dataToSave = null;

            Snapshot newSnapshot = CreateNewSnapshot(playerData, userId, playerId);
            if (newSnapshot != null)
            {
                // Passing true marks the data as changed until the server confirms the upload.
                dataToSave = SaveToCache(newSnapshot, true);
                return true;
            }
            else
                return false;
        }

        public void Resolve(Snapshot selectedSnapshot)
        {
            // Stores the chosen snapshot as the local copy with the flag false; a null snapshot
            // changes nothing.
            SaveToCache(selectedSnapshot, false);
        }

        private string SaveToCache(Snapshot snapshot, bool isDataChanged)
        {
            string dataToSave = string.Empty;
            if (snapshot != null)
            {
                dataToSave = JsonConvert.SerializeObject(snapshot);
                // The profile entry is rewritten only when the JSON differs, but the changed flag
                // is set either way.
                if (dataToSave != cachedPlayerData.data)
                {
                    localSnapshot = snapshot;
                    cachedPlayerData.Set(dataToSave);
                }
                isLocalDataChanged.Set(isDataChanged);
            }
            return dataToSave;
        }

        private Snapshot CreateNewSnapshot(System.Object playerData, long userId, int playerId)
        {
            // Version example: if the current snapshot is at version 4 and the data differs, the
            // new snapshot is version 5. Equal data returns null and nothing is saved. With no
            // snapshot, the first save is version 1.
            long version = 1;
            if (localSnapshot != null)
            {
                if (CompareWithLocalData(playerData, localSnapshot.data))
                {
                    version = localSnapshot.version + 1;
                    G2Logger.Log("[Snapshot] Data is changed: version=" + version);
                }
                else
                {
                    version = localSnapshot.version;
                    G2Logger.Log("[Snapshot] Data is unchanged: version=" + version);
                    return null;
                }
            }
            else
            {
                G2Logger.Log("[Snapshot] New data: version=1");
                version = 1;
            }

            return new Snapshot() { userId = userId, playerId = playerId, data = playerData, version = version };
        }

        /// <summary>
        /// Returns true when the two differ, judged by serialized JSON text. A value that fails to
        /// serialize, or is null, compares as an empty string.
        /// </summary>
        private bool CompareWithLocalData(System.Object newData, System.Object localData)
        {
            string newDataString = string.Empty;
            try
            {
                if (newData != null)
                    newDataString = JsonConvert.SerializeObject(newData);
            }
            catch (Exception e)
            {
                G2Logger.Log("Serialize new data failed: " + e);
            }
            string localDataString = string.Empty;
            try
            {
                if (localData != null)
                    localDataString = JsonConvert.SerializeObject(localData);
            }
            catch (Exception e)
            {
                G2Logger.Log("Serialize local data failed: " + e);
            }

            if (localDataString != newDataString)
                return true;
            return false;
        }

        private Snapshot ConvertToSnapshot(string data, long userId, int playerId)
        {
            Snapshot snapshot = null;
            // Empty stored data means there is no local snapshot; a parse error is logged and also
            // yields null.
            if (!string.IsNullOrEmpty(data))
            {
                try
                {
                    snapshot = JsonConvert.DeserializeObject<Snapshot>(data);
                    if (snapshot != null && snapshot.IsValid(userId, playerId))
                        return snapshot;
                    else
                    {
                        G2Logger.Log("Local player data is invalid");
                        return null;
                    }
                }
                catch (Exception e)
                {
                    G2Logger.Log("Serialize data fail: " + e);
                }
            }
            return snapshot;
        }

        public void OnLoadDataFromServerSuccess(Snapshot selectedSnapshot)
        {
            // This is a reference comparison, so it skips only when the selected snapshot is the
            // same object already held.
            if (localSnapshot != selectedSnapshot)
            {
                localSnapshot = selectedSnapshot;
                SaveToCache(selectedSnapshot, false);
            }
        }

        public void OnSaveDataToServerSuccess()
        {
            // Clears only the flag; Save already cached the snapshot itself.
            isLocalDataChanged.Set(false);
        }
    }
}
