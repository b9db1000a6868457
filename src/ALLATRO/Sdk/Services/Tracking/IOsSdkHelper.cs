/*
 * Binds two native functions linked into the iOS app through __Internal and exposes them as static
 * wrappers. Calling them where that native code is absent throws at runtime.
 */
using System.Runtime.InteropServices;

namespace ALLATRO.Sdk.Services.Tracking
{
    public class IOsSdkHelper
    {
        [DllImport("__Internal")]
        private static extern void _G2Sdk_init(string clientId, string _gameObjectName, string _methodName);

        [DllImport("__Internal")]
        private static extern void _G2Sdk_getDeepLink(string utmApiUrl);

        public static void Init(string clientId, string gameObjectName, string methodName)
        {
            _G2Sdk_init(clientId, gameObjectName, methodName);
        }

        public static void StartGetDeepLink(string utmApiUrl)
        {
            _G2Sdk_getDeepLink(utmApiUrl);
        }
    }
}
