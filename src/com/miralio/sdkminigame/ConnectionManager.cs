using UnityEngine;

namespace com.miralio.sdkminigame
{
    /// <summary>
    /// Tells whether the device has a network, as the engine reports it.
    /// </summary>
    public class ConnectionManager
    {
        /// <summary>
        /// True over carrier data or a local network (Wi-Fi), false when nothing is reachable.
        /// </summary>
        public bool CheckNetwork()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
