using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts each test on a fresh engine with an empty save folder and the host's scenes.</summary>
    public abstract class TestEngine : IDisposable
    {
        protected TestEngine()
        {
            EngineLoop.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Application.platform = RuntimePlatform.Android;
            Application.openedUrls.Clear();
            Host.Scenes.Register();
            ReloadStatics();
        }

        /// <summary>Writes the settings to disk and reads them back, as a restart does.</summary>
        protected static void Restart()
        {
            PlayerPrefs.Save();
            Application.persistentDataPath = Application.persistentDataPath;
            ReloadStatics();
        }

        /// <summary>
        /// Runs the game's static initialisers again, as a new process does: Constants reads the save
        /// folder. (Reflection's Invoke does not run an initialiser twice; its code pointer does.)
        /// </summary>
        private static unsafe void ReloadStatics() => ((delegate*<void>)typeof(Constants).TypeInitializer.MethodHandle.GetFunctionPointer())();

        public virtual void Dispose() => EngineLoop.Reset();
    }
}
