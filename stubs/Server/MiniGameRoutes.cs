// Stand-in for the mini-game SDK's ad server: house ads per OS and orientation for the registered
// app keys (each call answers the next ad in turn), their images (blank placeholder PNGs), the view,
// click and close logs (kept in the server's state, GameServer.State), and the customer-care FAQ page.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class MiniGameRoutes
    {
        /// <summary>One view of an ad; Type and ViewingTime come with its click (1) or close (0) log.</summary>
        public class AdLog
        {
            public string Id, AdsId, ApplicationId;
            public int? UserOS, Type;
            public int ViewingTime;
        }

        private const string Route = "/api/advertisement";

        /// <summary>The app that each API key was issued to.</summary>
        private static readonly Dictionary<string, string> appOfKey = new Dictionary<string, string>
        {
            ["c5e0a3b1-minigame-spaceshooter"] = "com.game.spaceshooter",
        };

        /// <summary>The promoted games, by store id.</summary>
        private static readonly string[] games = { "com.example.puzzlequest", "com.example.turbodrift" };

        private static readonly Dictionary<string, int> turns = new Dictionary<string, int>();
        private static List<AdLog> logs => GameServer.state.adLogs;

        /// <summary>The logs kept so far, oldest first.</summary>
        public static AdLog[] Logs()
        {
            lock (GameServer.Gate) return logs.ToArray();
        }

        public static void Map(WebApplication app)
        {
            app.MapGet(Route + "/{os:int}/{orientation:int}", (HttpRequest request, int os, int orientation) =>
            {
                if (!KeyIsValid(request)) return Fail("Invalid API key");
                if (os > 1 || orientation > 1) return Fail("No ads for this device");
                int turn;
                lock (turns)
                {
                    string key = request.Headers["X-API-KEY"] + "/" + os + "/" + orientation;
                    turns.TryGetValue(key, out turn);
                    turns[key] = turn + 1;
                }
                int game = turn % games.Length;
                string id = "ad-" + game + "-" + os + "-" + orientation;
                return Results.Json(new Dictionary<string, object>
                {
                    ["Id"] = id,
                    ["ImagePath"] = "http://" + request.Host + Route + "/image/" + id + ".png",
                    ["StoreURL"] = os == 0 ? "market://details?id=" + games[game] : "itms-apps://itunes.apple.com/app/id90000000" + game,
                    ["Type"] = "Image",
                });
            });
            app.MapGet(Route + "/image/ad-{game:int}-{os:int}-{orientation:int}.png", (int game, int os, int orientation) =>
            {
                if (game >= games.Length || os > 1 || orientation > 1) return Results.NotFound();
                return Results.Bytes((orientation == 0 ? new UnityEngine.Texture2D(360, 640) : new UnityEngine.Texture2D(640, 360)).EncodeToPNG(), "image/png");
            });
            app.MapPost(Route + "/log", async (HttpRequest request) =>
            {
                if (!KeyIsValid(request)) return Fail("Invalid API key", 401);
                var log = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync());
                string id = (string)log["Id"];
                lock (GameServer.Gate)
                {
                    if (string.IsNullOrEmpty(id))
                    {
                        // A view: a new log, whose id is answered as a JSON string.
                        var view = new AdLog { Id = Guid.NewGuid().ToString("N"), AdsId = (string)log["AdsId"], ApplicationId = (string)log["ApplicationId"], UserOS = (int?)log["UserOS"] };
                        logs.Add(view);
                        GameServer.Save();
                        return Results.Json(view.Id);
                    }
                    var viewed = logs.FirstOrDefault(l => l.Id == id);
                    if (viewed == null) return Fail("Unknown log id", 404);
                    viewed.Type = (int?)log["Type"];
                    viewed.ViewingTime = (int)log["ViewingTime"];
                    GameServer.Save();
                    return Results.Json(viewed.Id);
                }
            });
            app.MapGet("/care/faq", () => Results.Content("<html><body><h1>FAQ</h1><p>Questions and answers.</p></body></html>", "text/html"));
        }

        private static bool KeyIsValid(HttpRequest request) =>
            appOfKey.TryGetValue(request.Headers["X-API-KEY"].ToString(), out var appId) && appId == request.Headers["APP-ID"];

        private static IResult Fail(string message, int statusCode = 200) =>
            Results.Json(new { status = "False", message }, statusCode: statusCode);
    }
}
