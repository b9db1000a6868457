// Stand-in for the game's servers (the studio API and the ad servers): a plain in-memory server on
// 127.0.0.1. Clients reach it as their HTTP proxy, so the URLs in the code stay as written and
// every request, whatever host it names, is answered here by its path. Given a file, it keeps its
// state there (read at start, written after each change), so that a restart meets the same server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Server
{
    public static class GameServer
    {
        /// <summary>What the server keeps: users, provider keys and links, tokens, link codes, snapshots and the house ads' view logs.</summary>
        public class State
        {
            public long lastUserId;
            public Dictionary<string, long> userOfKey = new Dictionary<string, long>();
            public Dictionary<string, long> userOfToken = new Dictionary<string, long>();
            public Dictionary<string, long> userOfCode = new Dictionary<string, long>();
            public Dictionary<string, string> snapshots = new Dictionary<string, string>();
            public List<MiniGameRoutes.AdLog> adLogs = new List<MiniGameRoutes.AdLog>();
        }

        private static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };
        private static WebApplication app;
        private static string stateFile;

        /// <summary>The lock that every read or change of the state takes.</summary>
        internal static readonly object Gate = new object();

        internal static State state = new State();

        /// <summary>The address it listens on, e.g. http://127.0.0.1:5080.</summary>
        public static string Address { get; private set; }

        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080");
            Console.WriteLine("Server stand-in listening on " + Address + " (use it as the HTTP proxy); Ctrl+C stops it");
            app.WaitForShutdown();
        }

        /// <summary>
        /// Starts the server (on a free port by default) and points HttpClient.DefaultProxy at it. With a
        /// file, the state is read from it and written to it; without one, it stays in memory.
        /// </summary>
        public static string Start(string url = "http://127.0.0.1:0", string file = null)
        {
            stateFile = file;
            if (file != null && File.Exists(file))
                lock (Gate) state = JsonSerializer.Deserialize<State>(File.ReadAllText(file), json);
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            app = builder.Build();
            AuthRoutes.Map(app);
            PlayerRoutes.Map(app);
            TrackingRoutes.Map(app);
            AdsRoutes.Map(app);
            MiniGameRoutes.Map(app);
            app.Start();
            Address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            HttpClient.DefaultProxy = new WebProxy(Address);
            return Address;
        }

        /// <summary>Writes the state to its file, if any; called under Gate after each change.</summary>
        internal static void Save()
        {
            if (stateFile != null) File.WriteAllText(stateFile, JsonSerializer.Serialize(state, json));
        }

        public static void Stop()
        {
            app?.StopAsync().Wait();
            app?.DisposeAsync().AsTask().Wait();
            app = null;
        }
    }
}
