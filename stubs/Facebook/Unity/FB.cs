// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in and app-link service: Init, the app
// activation, and the app link that the app was opened from (a setting here, none by default).
// Answers come on the next frame, as the SDK answers asynchronously.
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result);

    public interface IAppLinkResult
    {
        string RawResult { get; }
        string Url { get; }
    }

    public static class FB
    {
        /// <summary>The app link the app was opened from; empty when it was opened by hand.</summary>
        public static string appLinkUrl { get; set; } = string.Empty;

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            EngineLoop.RunOnMainThread(() =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        public static void ActivateApp()
        {
            Debug.Log("FB.ActivateApp");
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            var url = appLinkUrl;
            EngineLoop.RunOnMainThread(() => callback(new AppLinkResult(url)));
        }

        private class AppLinkResult : IAppLinkResult
        {
            public AppLinkResult(string url)
            {
                Url = url;
                RawResult = string.IsNullOrEmpty(url)
                    ? JsonConvert.SerializeObject(new { did_complete = true })
                    : JsonConvert.SerializeObject(new { url });
            }

            public string RawResult { get; private set; }
            public string Url { get; private set; }
        }
    }
}
