using System;
using System.IO;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Starts the game as the engine would: sets the save folder, starts the server stand-in on its
    /// state file, loads the first scene and runs it until it has gone on to the Lobby, then runs the
    /// typed commands from standard input, one a line, and quits at the end of the input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Application.persistentDataPath = Path.TrimEndingDirectorySeparator(Path.GetFullPath(args.Length > 0 ? args[0] : "save"));
            // The server's state file: server.json beside the save folder, unless named.
            string serverFile = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "server.json"));
            Console.WriteLine("Server stand-in on " + Server.GameServer.Start(file: serverFile) + ", the proxy of every request; its state in " + serverFile);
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
