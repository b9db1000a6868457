// Stand-in for the studio API's cloud save: one snapshot per user and player, kept in the server's
// state (GameServer.State).
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class PlayerRoutes
    {
        private static Dictionary<string, string> snapshots => GameServer.state.snapshots;

        public static void Map(WebApplication app)
        {
            app.MapGet("/player", (HttpRequest request) =>
            {
                long userId = AuthRoutes.UserOf(request);
                if (userId == 0) return Results.Text("Invalid token", statusCode: 401);
                lock (GameServer.Gate)
                {
                    snapshots.TryGetValue(userId + ":" + request.Query["player_id"], out var snapshot);
                    return Results.Json(new { code = 0, data = snapshot == null ? (JsonNode)"" : JsonNode.Parse(snapshot) });
                }
            });
            app.MapPost("/player", async (HttpRequest request) =>
            {
                long userId = AuthRoutes.UserOf(request);
                if (userId == 0) return Results.Text("Invalid token", statusCode: 401);
                string body = await new StreamReader(request.Body).ReadToEndAsync();
                JsonNode snapshot;
                try
                {
                    snapshot = JsonNode.Parse(body);
                }
                catch (System.Text.Json.JsonException)
                {
                    return AuthRoutes.Fail(6, "The snapshot is not JSON");
                }
                if ((long?)snapshot?["user_id"] != userId) return AuthRoutes.Fail(7, "The snapshot belongs to another user");
                lock (GameServer.Gate)
                {
                    snapshots[userId + ":" + (int?)snapshot["player_id"]] = body;
                    GameServer.Save();
                }
                return Results.Json(new { code = 0 });
            });
        }
    }
}
