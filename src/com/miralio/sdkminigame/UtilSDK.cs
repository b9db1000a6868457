using UnityEngine;

namespace com.miralio.sdkminigame
{
    /// <summary>
    /// The device facts that the ad server is asked about, as byte-sized enums sent by number.
    /// </summary>
    public static class UtilSDK
    {
        public enum OS : byte
        {
            ANDROID,
            IOS
        }

        public enum ORIENTATION : byte
        {
            PORTRAIT,
            LANDSCAPE
        }

        /// <summary>
        /// IOS on an iPhone or iPad, ANDROID everywhere else.
        /// </summary>
        public static OS CheckOS()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? OS.IOS : OS.ANDROID;
        }

        /// <summary>
        /// LANDSCAPE when the screen is wider than it is high, else PORTRAIT.
        /// </summary>
        public static ORIENTATION CheckOrientation()
        {
            return Screen.width > Screen.height ? ORIENTATION.LANDSCAPE : ORIENTATION.PORTRAIT;
        }
    }
}
