/*
 * Common base for player-data stores; it keeps the owning PlayerDataManager and exposes each
 * store's current Snapshot.
 */
using ALLATRO.Sdk.Services.Interfaces;

namespace ALLATRO.Sdk.Services.PlayerData
{
    public abstract class DataController
    {
        protected PlayerDataManager manager;
        
        public DataController(PlayerDataManager manager)
        {
            this.manager = manager;
        }

        public abstract Snapshot GetSnapshot();
    }
}
