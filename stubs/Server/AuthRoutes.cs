// Stand-in for the studio API's sign-in routes: users, provider keys, tokens and link codes, kept in
// the server's state (GameServer.State).
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class AuthRoutes
    {
        private const int TokenLifetime = 3600;
        private static readonly object gate = GameServer.Gate;
        private static Dictionary<string, long> userOfKey => GameServer.state.userOfKey;
        private static Dictionary<string, long> userOfToken => GameServer.state.userOfToken;
        private static Dictionary<string, long> userOfCode => GameServer.state.userOfCode;

        public static void Map(WebApplication app)
        {
            app.MapGet("/auth/token", (HttpRequest request) =>
            {
                string key = request.Query["provider_key"];
                if (string.IsNullOrEmpty(key)) return Fail(2, "provider_key is required");
                lock (gate)
                {
                    string account = request.Query["provider"] + ":" + key;
                    if (!userOfKey.TryGetValue(account, out var userId)) userOfKey[account] = userId = ++GameServer.state.lastUserId;
                    return Results.Json(new { code = 0, data = NewToken(userId) });
                }
            });
            app.MapPost("/auth/provider/link", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                lock (gate)
                {
                    long userId = UserOf(request);
                    if (userId == 0) return Fail(4, "Invalid token");
                    string account = form["provider"] + ":" + form["provider_key"];
                    if (userOfKey.TryGetValue(account, out var owner) && owner != userId)
                        return Fail(3, "This account is already linked to another user");
                    userOfKey[account] = userId;
                    GameServer.Save();
                    return Results.Json(new { code = 0 });
                }
            });
            app.MapGet("/auth/code", (HttpRequest request) =>
            {
                lock (gate)
                {
                    long userId = UserOf(request);
                    if (userId == 0) return Results.Text("Invalid token", statusCode: 401);
                    string code = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
                    userOfCode[code] = userId;
                    GameServer.Save();
                    return Results.Json(new { code, expires_in = 300 });
                }
            });
            app.MapPost("/auth/code/verify", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                lock (gate)
                {
                    string code = form["code"];
                    if (string.IsNullOrEmpty(code) || !userOfCode.Remove(code, out var userId))
                        return Fail(5, "Invalid or used link code");
                    return Results.Json(new { code = 0, data = NewToken(userId) });
                }
            });
        }

        /// <summary>The user whose token the request carries, or 0.</summary>
        public static long UserOf(HttpRequest request)
        {
            lock (gate)
            {
                return userOfToken.TryGetValue(request.Headers["X-Auth-Token"].ToString(), out var userId) ? userId : 0;
            }
        }

        public static IResult Fail(int code, string message) => Results.Json(new { code, data = message });

        private static object NewToken(long userId)
        {
            string token = Guid.NewGuid().ToString("N");
            userOfToken[token] = userId;
            GameServer.Save();
            return new { token, expires_in = TokenLifetime, user_id = userId };
        }
    }
}
