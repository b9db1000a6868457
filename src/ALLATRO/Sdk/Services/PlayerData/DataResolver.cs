using ALLATRO.Sdk.Services.Interfaces;

namespace ALLATRO.Sdk.Services.PlayerData
{
    public class DataResolver
    {
        private PlayerDataManager manager;

        public DataResolver(PlayerDataManager manager)
        {
            this.manager = manager;
        }

        /// <summary>
        /// Returns false only on a conflict: the server version is equal or newer while local edits
        /// are unsynced.
        /// </summary>
        public bool ResolveData(Snapshot localSnapshot, Snapshot remoteSnapshot, out Snapshot selectedSnapshot)
        {
            /* Remote data is exist */
            if (remoteSnapshot != null)
            {
                /* Local data is exist */
                if (localSnapshot != null)
                {
                    // A newer local version wins and is uploaded rather than overwritten.
                    if (localSnapshot.version > remoteSnapshot.version)
                    {
                        selectedSnapshot = localSnapshot;
                        return true;
                    }
                    else
                    {
                        /* Local data is unchanged, user is login on another device */
                        if (!manager.IsLocalDataChanged())
                        {
                            selectedSnapshot = remoteSnapshot;
                            return true;
                        }
                        /* Local data is not saved, user is login normally */
                        else
                        {
                            selectedSnapshot = null;
                            return false;
                        }
                    }
                }
                /* Local data is not exist */
                else
                {
                    selectedSnapshot = remoteSnapshot;
                    return true;
                }
            }
            /* Remote data is not exist (it's first time for a player or player is force to delete) */
            else
            {
                if (localSnapshot != null)
                {
                    selectedSnapshot = localSnapshot;
                    return true;
                }
                else
                {
                    // Neither copy exists: no data, but this is not a conflict.
                    selectedSnapshot = null;
                    return true;
                }
            }
        }
    }
}
