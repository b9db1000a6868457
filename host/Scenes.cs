using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds each scene in code: its objects, their components and the fields the inspector would
    /// set. Art is left blank. The tests build their scenes through these same builders.
    /// </summary>
    public static class Scenes
    {
        public const string First = "Splash";

        public static void Register()
        {
            EngineLoop.RegisterScene("Splash", BuildSplash);
        }

        private static void BuildSplash()
        {
            new GameObject("Main Camera").AddComponent<Camera>();
        }
    }
}
