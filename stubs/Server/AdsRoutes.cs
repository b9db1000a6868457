// Stand-in for the studio API's cross-promotion routes and the ad image server: the ad lists,
// the popup sets and the images come from the catalogue ads.json beside the program (images are
// blank PNGs of each kind's size); the view, click and close logs are kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class AdsRoutes
    {
        /// <summary>Every ad request served, in order: "bubble os=0", "image x_icon.png", "click id 1", ...</summary>
        public static readonly List<string> Log = new List<string>();

        private static readonly JsonNode catalogue = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ads.json")));

        /// <summary>Image size per kind; "_1" is portrait, "_2" landscape.</summary>
        private static readonly Dictionary<string, (int, int)> sizes = new Dictionary<string, (int, int)>
        {
            ["icon"] = (128, 128), ["bubble"] = (128, 128), ["background_1"] = (720, 240), ["background_2"] = (1280, 240),
            ["popup_1"] = (720, 1280), ["popup_2"] = (1280, 720),
        };

        public static void Map(WebApplication app)
        {
            app.MapGet("/ads/bubble", (HttpRequest request) => Answer(request, "bubble", os =>
            {
                string group = (string)catalogue["bubble"];
                return Group(group, Games(os).Select(g => Entry(request, g, group, os, "bubble")));
            }));
            app.MapGet("/ads/moregames", (HttpRequest request) => Answer(request, "moregames", os =>
            {
                string group = (string)catalogue["moregames"];
                int offset = Number(request, "offset"), limit = Number(request, "limit");
                var games = Games(os).Skip(offset).Take(limit > 0 ? limit : int.MaxValue);
                return Group(group, games.Select(g => new Dictionary<string, object>
                {
                    ["1"] = Image(request, g, "background_" + Orientation(request)), ["2"] = Image(request, g, "icon"),
                    ["3"] = Store(g, os), ["4"] = group + "/" + g["bundle"], ["5"] = (string)g["name"],
                    ["6"] = (string)g["description"], ["7"] = (string)g["bundle"], ["8"] = (int)g["reward"],
                }));
            }));
            app.MapGet("/ads/popup", (HttpRequest request) => Answer(request, "popup", os =>
                catalogue["popups"].AsArray().Select(p => new Dictionary<string, object>
                {
                    ["1"] = (int)p["id"], ["2"] = (string)p["group"],
                    ["3"] = Games(os).Where(g => p["bundles"].AsArray().Any(b => (string)b == (string)g["bundle"]))
                        .Select(g => Entry(request, g, (string)p["group"], os, "popup_" + Orientation(request))).ToList(),
                }).ToList()));
            foreach (string kind in new[] { "show", "click", "close" })
            {
                app.MapPost("/ads/log/" + kind, async (HttpRequest request) =>
                {
                    if (string.IsNullOrEmpty(request.Headers["X-Client-Key"])) return Results.Text("Missing client key", statusCode: 401);
                    var form = await request.ReadFormAsync();
                    string line = kind == "show" ? form["get_id"] + " " + form["group_id"] : kind == "click" ? form["get_id"] + " " + form["reward"] : form["group_id"];
                    lock (Log) Log.Add(kind + " " + line.Trim());
                    return Results.Json(new { code = 0 });
                });
            }
            app.MapGet("/ads/images/{file}", (string file) =>
            {
                lock (Log) Log.Add("image " + file);
                string name = Path.GetFileNameWithoutExtension(file);
                var game = catalogue["games"].AsArray().FirstOrDefault(g => name.StartsWith(g["bundle"] + "_"));
                if (game == null || !file.EndsWith(".png") || !sizes.TryGetValue(name.Substring(((string)game["bundle"]).Length + 1), out var size))
                    return Results.NotFound();
                return Results.Bytes(new UnityEngine.Texture2D(size.Item1, size.Item2).EncodeToPNG(), "image/png");
            });
        }

        /// <summary>Answers {"code":0,"data":...} for the request's os; a request without a client key gets 401.</summary>
        private static IResult Answer(HttpRequest request, string name, Func<int, object> data)
        {
            lock (Log) Log.Add((name + " " + request.QueryString.Value.TrimStart('?').Replace('&', ' ')).Trim());
            if (string.IsNullOrEmpty(request.Headers["X-Client-Key"])) return Results.Text("Missing client key", statusCode: 401);
            return Results.Json(new { code = 0, data = data(Number(request, "os")) });
        }

        private static object Group(string group, IEnumerable<object> ads) => new Dictionary<string, object> { ["1"] = group, ["2"] = ads.ToList() };

        /// <summary>A bubble ad or popup entry: image, store URL, get id, bundle id, reward.</summary>
        private static object Entry(HttpRequest request, JsonNode game, string group, int os, string kind) => new Dictionary<string, object>
        {
            ["1"] = Image(request, game, kind), ["2"] = Store(game, os), ["3"] = group + "/" + game["bundle"],
            ["4"] = (string)game["bundle"], ["5"] = (int)game["reward"],
        };

        /// <summary>The catalogue's games for that os (0 Android, 1 iOS).</summary>
        private static IEnumerable<JsonNode> Games(int os) => catalogue["games"].AsArray().Where(g => g["os"].AsArray().Any(o => (int)o == os));

        private static string Store(JsonNode game, int os) =>
            os == 1 ? "https://apps.example/app/" + game["bundle"] : "https://play.example/store/apps/details?id=" + game["bundle"];

        private static string Image(HttpRequest request, JsonNode game, string kind) => request.Scheme + "://" + request.Host + "/ads/images/" + game["bundle"] + "_" + kind + ".png";

        private static int Orientation(HttpRequest request) => Number(request, "orientation") == 2 ? 2 : 1;

        private static int Number(HttpRequest request, string name) => int.TryParse(request.Query[name], out int n) ? n : 0;
    }
}
