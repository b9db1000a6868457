using System;

namespace ALLATRO.Sdk.Services.Interfaces
{
    /// <summary>
    /// Cloud save of the player data, as SdkManager hands it out.
    /// </summary>
    public interface IPlayerDataManager
    {
        void RegisterListener(Action<int, object> onLoad, Action<int> onSave, Action<object, object> onDataConflict);
        void Initialize(int playerId = 0);
        void LoadPlayerData();
        void SavePlayerData(object playerData);
        void ResolveConflict(DataId selectedData);
    }
}
