/*
 * Holds the game's three player-data listeners and invokes them. It unwraps each Snapshot, so
 * listeners receive only the raw data object. An invoke is skipped when its listener is unset. An
 * exception thrown by a listener is logged instead of propagating into the SDK code that raised
 * the event.
 */
using ALLATRO.Sdk.Services.Interfaces;
using ALLATRO.Sdk.Utils;
using System;

namespace ALLATRO.Sdk.Services.PlayerData
{
    public class CallbackController
    {
        private Action<int, object> onLoad;
        private Action<int> onSave;
        private Action<object, object> onDataConflict;

        public CallbackController()
        {
        }

        /// <summary>
        /// Replaces all three listeners at once; passing null for one turns that notification off.
        /// </summary>
        public void RegisterListener(Action<int, object> onLoad, Action<int> onSave, Action<object, object> onDataConflict)
        {
            this.onLoad = onLoad;
            this.onSave = onSave;
            this.onDataConflict = onDataConflict;
        }

        /// <summary>
        /// A null snapshot gives null data, so listeners must handle null alongside any status
        /// code.
        /// </summary>
        public void OnLoad(int statusCode, Snapshot snapshot)
        {
            if (onLoad != null)
            {
                try
                {
                    object data = null;
                    if (snapshot != null)
                        data = snapshot.data;
                    onLoad.Invoke(statusCode, data);
                }
                catch(Exception e)
                {
                    G2Logger.Log("An error has occurred in onLoad callback: " + e);
                }
            }
        }

        public void OnSave(int statusCode)
        {
            if (onSave != null)
            {
                try
                {
                    onSave.Invoke(statusCode);
                }
                catch(Exception e)
                {
                    G2Logger.Log("An error has occurred in onSave callback: " + e);
                }
            }
        }

        /// <summary>
        /// Each side is unwrapped on its own. For example, a missing local snapshot produces the
        /// call (null, remoteData).
        /// </summary>
        public void OnDataConflict(Snapshot localSnapshot, Snapshot remoteSnapshot)
        {
            if (onDataConflict != null)
            {
                try
                {
                    object localData = null;
                    if (localSnapshot != null)
                        localData = localSnapshot.data;
                    object remoteData = null;
                    if (remoteSnapshot != null)
                        remoteData = remoteSnapshot.data;
                    onDataConflict.Invoke(localData, remoteData);
                }
                catch(Exception e)
                {
                    G2Logger.Log("An error has occurred in onDataConflict callback: " + e);
                }
            }
        }
    }
}
