using System;
using System.IO;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Starts the game as the engine would: sets the save folder, loads the first scene and runs it
    /// until it has gone on to the Lobby, then runs the typed commands from standard input, one a
    /// line, and quits at the end of the input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
            Console.WriteLine("Server stand-in on " + Server.GameServer.Start() + ", the proxy of every request");
            Scenes.Register();
            EngineLoop.LoadScene(Scenes.First);
            EngineLoop.Step();
            // The splash goes on to the Lobby by itself (SplashScreen: its interstitial, then the load),
            // and its loading screen hides once the Lobby has started.
            EngineLoop.RunUntil(() => EngineLoop.activeScene != Scenes.First
                && !UnityEngine.Object.FindObjectOfType<SplashScreen>().canvasLoad.activeSelf, 10);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Commands.Run(line)) return 0;
            }
            EngineLoop.Quit();
            return 0;
        }
    }
}
