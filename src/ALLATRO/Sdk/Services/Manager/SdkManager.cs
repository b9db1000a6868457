using System;
using System.Collections.Generic;
using ALLATRO.Sdk.Services.Interfaces;
using ALLATRO.Sdk.Utils;
using BestHTTP;
using UnityEngine;

namespace ALLATRO.Sdk.Services.Manager
{
    /// <summary>
    /// The SDK's entry point: keeps the client key and the sandbox flag set by Init, the registry
    /// of the services that register themselves, and builds the requests to the studio API.
    /// </summary>
    public class SdkManager
    {
        private static SdkManager instance;
        private static string clientKey;
        private static bool isSandbox;
        private static bool isInitialized;

        private readonly Dictionary<ServiceType, IG2Service> services = new Dictionary<ServiceType, IG2Service>();

        public static SdkManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new SdkManager();
                return instance;
            }
        }

        public static void Init(string key, bool sandbox)
        {
            clientKey = key;
            isSandbox = sandbox;
            isInitialized = true;
            G2Logger.Log("SdkManager initialized: sandbox=" + sandbox);
        }

        public static bool IsSandbox()
        {
            return isSandbox;
        }

        public IAuthenticationManager AuthenticationManager
        {
            get { return GetService(ServiceType.AUTHENTICATION) as IAuthenticationManager; }
        }

        public IPlayerDataManager PlayerDataManager
        {
            get { return GetService(ServiceType.PLAYER_DATA) as IPlayerDataManager; }
        }

        public ITrackingManager TrackingManager
        {
            get { return GetService(ServiceType.TRACKING) as ITrackingManager; }
        }

        public IAdsManager AdsManager
        {
            get { return GetService(ServiceType.ADVERTISEMENT) as IAdsManager; }
        }

        public void RegisterService(ServiceType type, IG2Service service)
        {
            services[type] = service;
        }

        /// <summary>
        /// Removes the service only when it is the one registered in that slot.
        /// </summary>
        public void UnregisterService(ServiceType type, IG2Service service)
        {
            IG2Service registered;
            if (services.TryGetValue(type, out registered) && registered == service)
                services.Remove(type);
        }

        /// <summary>
        /// Builds a request to the studio API route with the SDK's headers; false, with no
        /// request, before Init.
        /// </summary>
        public bool PrepareRequest(string route, HTTPMethods method, OnRequestFinishedDelegate callback, out HTTPRequest request)
        {
            request = null;
            if (!isInitialized)
                return false;

            string baseUrl = isSandbox ? SdkManagerConstants.SERVER_SANDBOX_URL : SdkManagerConstants.SERVER_REAL_URL;
            request = new HTTPRequest(new Uri(baseUrl + route), method, callback);
            if (!string.IsNullOrEmpty(clientKey))
                request.AddHeader(SdkManagerConstants.HEADER_CLIENT_KEY, clientKey);
            request.AddHeader(SdkManagerConstants.HEADER_DEVICE_ID, SystemInfo.deviceUniqueIdentifier);
            request.AddHeader(SdkManagerConstants.HEADER_DEVICE_OS, SystemInfo.operatingSystem);
            return true;
        }

        private IG2Service GetService(ServiceType type)
        {
            IG2Service service;
            services.TryGetValue(type, out service);
            return service;
        }
    }
}
