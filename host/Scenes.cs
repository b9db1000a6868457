using ALLATRO.Sdk.Services.Authentication;
using ALLATRO.Sdk.Services.Manager;
using ALLATRO.Sdk.Services.PlayerData;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds each scene in code: its objects, their components and the fields the inspector would
    /// set. Art is left blank. The tests build their scenes through these same builders.
    /// </summary>
    public static partial class Scenes
    {
        public const string First = "Splash";

        public static void Register()
        {
            EngineLoop.RegisterScene("Splash", BuildSplash);
            EngineLoop.RegisterScene("SdkTest", BuildSdkTest);
            EngineLoop.RegisterScene("PlayerDataTest", BuildPlayerDataTest);
            EngineLoop.RegisterScene("Lobby", BuildLobby);
            EngineLoop.RegisterScene("Battle", BuildBattle);
        }

        private static void BuildSplash()
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            AddPushNotify();
            AddMiniGameSdk();
            BuildSplashLoading();
        }

        private static void BuildSdkTest()
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            BuildSdk();
            AddTrackingTest();
            new GameObject("AuthenticationTest").AddComponent<AuthenticationTest>();
        }

        /// <summary>The cloud-save harness on its own, as it registers the one sign-in listener.</summary>
        private static void BuildPlayerDataTest()
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            BuildSdk();
            var playerDataTest = new GameObject("PlayerDataManagerTest").AddComponent<PlayerDataManagerTest>();
            playerDataTest.providerKey = "1000";
            playerDataTest.testLevel = 1;
        }

        /// <summary>
        /// The SDK object, kept across scenes once built: a scene that finds it kept builds no
        /// second one, as only the scene that the game starts the SDK in holds it.
        /// </summary>
        private static void BuildSdk()
        {
            if (GameObject.Find("G2Sdk") != null) return;
            var sdk = new GameObject("G2Sdk");
            var g2Sdk = sdk.AddComponent<G2Sdk>();
            g2Sdk.clientKeySandbox = "sandbox-client-key";
            g2Sdk.clientKeyReal = "real-client-key";
            sdk.AddComponent<AuthenticationManager>();
            sdk.AddComponent<PlayerDataManager>();
            AddTracking(sdk);
            BuildAds(sdk);
        }

        private static void BuildLobby()
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            BuildGameData();
            BuildSdk();
            BuildLobbyG();
            BuildLobbyI();
        }

        private static void BuildBattle()
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            BuildBattleMap();
        }
    }
}
