// Stand-in for the tracking server's event route: keeps each activity event that arrives, in memory.
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class TrackingRoutes
    {
        private static readonly List<KeyValuePair<string, JsonObject>> events = new List<KeyValuePair<string, JsonObject>>();

        /// <summary>The events kept so far, in order of arrival: the client_id header and the JSON body.</summary>
        public static KeyValuePair<string, JsonObject>[] Events
        {
            get { lock (events) return events.ToArray(); }
        }

        public static void Map(WebApplication app)
        {
            app.MapPost("/sdk/app/activity", async (HttpRequest request) =>
            {
                string clientId = request.Headers["client_id"];
                if (string.IsNullOrEmpty(clientId)) return AuthRoutes.Fail(8, "client_id is required");
                string body = await new StreamReader(request.Body).ReadToEndAsync();
                JsonObject activity;
                try
                {
                    activity = JsonNode.Parse(body) as JsonObject;
                }
                catch (System.Text.Json.JsonException)
                {
                    activity = null;
                }
                if (activity?["activityType"] == null) return AuthRoutes.Fail(9, "The body is not an activity");
                lock (events) events.Add(new KeyValuePair<string, JsonObject>(clientId, activity));
                return Results.Json(new { code = 0 });
            });
        }
    }
}
