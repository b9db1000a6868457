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
            EngineLoop.RegisterScene("Lobby", BuildLobby);
            EngineLoop.RegisterScene("Battle", BuildBattle);
        }

        private static void BuildSplash()
        {
            new GameObject("Main Camera").AddComponent<Camera>();
        }

        private static void BuildSdkTest()
        {
            new GameObject("Main Camera").AddComponent<Camera>();
        }

        private static void BuildLobby()
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            BuildGameData();
        }

        private static void BuildBattle()
        {
            new GameObject("Main Camera").AddComponent<Camera>();
        }
    }
}
