// Stand-in for the game's servers (the studio API and the ad servers): a plain in-memory server on
// 127.0.0.1. Clients reach it as their HTTP proxy, so the URLs in the code stay as written and
// every request, whatever host it names, is answered here by its path.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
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
        private static WebApplication app;

        /// <summary>The address it listens on, e.g. http://127.0.0.1:5080.</summary>
        public static string Address { get; private set; }

        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080");
            Console.WriteLine("Server stand-in listening on " + Address + " (use it as the HTTP proxy); Ctrl+C stops it");
            app.WaitForShutdown();
        }

        /// <summary>Starts the server (on a free port by default) and points HttpClient.DefaultProxy at it.</summary>
        public static string Start(string url = "http://127.0.0.1:0")
        {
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

        public static void Stop()
        {
            app?.StopAsync().Wait();
            app?.DisposeAsync().AsTask().Wait();
            app = null;
        }
    }
}
