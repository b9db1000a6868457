using System;
using UnityEngine;

namespace ALLATRO.Sdk.Utils
{
    /// <summary>
    /// Device facts for tracking, read from the engine's SystemInfo.
    /// </summary>
    public class DeviceInfoUtils
    {
        /// <summary>
        /// The engine names an Android device "manufacturer model"; the first word is the manufacturer.
        /// </summary>
        public static string GetDeviceManufacturer()
        {
            var model = SystemInfo.deviceModel.Trim();
            var space = model.IndexOf(' ');
            return space < 0 ? model : model.Substring(0, space);
        }

        public static string GetDeviceId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        /// <summary>
        /// The name in SystemInfo.operatingSystem, before its version ("Android OS 10 / API-29" gives
        /// "Android OS").
        /// </summary>
        public static string GetOperatingSystem()
        {
            var os = SystemInfo.operatingSystem;
            var version = VersionStart(os);
            return os.Substring(0, version).Trim();
        }

        /// <summary>
        /// The first word of SystemInfo.operatingSystem that starts with a digit ("10" for
        /// "Android OS 10 / API-29").
        /// </summary>
        public static string GetOperatingSystemVersion()
        {
            var os = SystemInfo.operatingSystem;
            var version = os.Substring(VersionStart(os));
            var space = version.IndexOf(' ');
            return space < 0 ? version : version.Substring(0, space);
        }

        /// <summary>
        /// Asks the engine for the advertising id; the callback gets it when the engine answers.
        /// </summary>
        public static void StartGetAdsId(Action<string> onGetAdsId)
        {
            var requested = Application.RequestAdvertisingIdentifierAsync((advertisingId, trackingEnabled, error) =>
            {
                if (!string.IsNullOrEmpty(error))
                {
                    G2Logger.Log("Advertising id error: " + error);
                }
                else if (onGetAdsId != null)
                {
                    onGetAdsId(advertisingId);
                }
            });

            if (!requested)
            {
                G2Logger.Log("Advertising id is not supported on this platform");
            }
        }

        private static int VersionStart(string os)
        {
            for (var i = 0; i < os.Length; i++)
            {
                if (char.IsDigit(os[i]) && (i == 0 || os[i - 1] == ' '))
                {
                    return i;
                }
            }

            return os.Length;
        }
    }
}
