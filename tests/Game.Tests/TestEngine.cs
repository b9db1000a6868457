using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts each test on a fresh engine with an empty save folder and the host's scenes.</summary>
    public abstract class TestEngine : IDisposable
    {
        static TestEngine()
        {
            Server.GameServer.Start();
        }

        protected TestEngine()
        {
            EngineLoop.Reset();
            Application.persistentDataPath = NewSaveFolder();
            Application.platform = RuntimePlatform.Android;
            Application.openedUrls.Clear();
            Host.Scenes.Register();
            ReloadStatics();
        }

        protected static string NewSaveFolder() => Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        /// <summary>Closes the app and starts it again on that save folder (another device when new), in that scene.</summary>
        protected static void StartDevice(string saveFolder, string scene)
        {
            EngineLoop.Quit();
            EngineLoop.Reset();
            Application.persistentDataPath = saveFolder;
            EngineLoop.LoadScene(scene);
            EngineLoop.Step();
        }

        /// <summary>Loads that scene; a first start counts as closed just now (no new day, no energy).</summary>
        protected static void Load(string scene)
        {
            if (!PlayerPrefs.HasKey("quitTime")) PlayerPrefs.SetFloat("quitTime", DateTimeUtil.GetNistTimeInMilliseconds());
            EngineLoop.LoadScene(scene);
            EngineLoop.Step();
        }

        /// <summary>Waits until that list has an entry, and takes out the first.</summary>
        protected static string Next(List<string> got)
        {
            EngineLoop.RunUntil(() => got.Count > 0);
            Assert.NotEmpty(got);
            string first = got[0];
            got.RemoveAt(0);
            return first;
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
        /// folder, and the settings are not started yet. (Reflection's Invoke does not run an
        /// initialiser twice; its code pointer does.)
        /// </summary>
        private static unsafe void ReloadStatics()
        {
            ((delegate*<void>)typeof(Constants).TypeInitializer.MethodHandle.GetFunctionPointer())();
            ProfileManager.settingProfile = null;
        }

        public virtual void Dispose() => EngineLoop.Reset();
    }
}
