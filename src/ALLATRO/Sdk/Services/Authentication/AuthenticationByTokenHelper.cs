/*
 * Gets an access token for a provider key from the auth/token route, or reuses the cached one, and
 * reports the outcome through two listener callbacks. AuthenticateAccount decides whether a round
 * trip is needed. It compares the requested key with the key saved in PlayerPrefs and checks the
 * TokenController inherited from AuthenticationHelper. GetAccessToken sends a GET request tagged
 * with the key. OnAuthenticateAccount then unwraps the server envelope, saves the key and the
 * token, and calls onSuccess. Register the listeners before calling AuthenticateAccount, because a
 * null callback drops the result without notice.
 */
using BestHTTP;
using ALLATRO.Sdk.Services.Interfaces;
using ALLATRO.Sdk.Services.Manager;
using ALLATRO.Sdk.Utils;
using Newtonsoft.Json;
using System;
using System.Text;
using UnityEngine;

namespace ALLATRO.Sdk.Services.Authentication
{
    public class AuthenticationByTokenHelper : AuthenticationHelper
    {
        public AuthenticationByTokenHelper(AuthenticationManager manager) : base(manager)
        {
        }

        /// <summary>
        /// Receives the access token and the user id. It is set only through
        /// RegisterAuthenticationListener and may stay null.
        /// </summary>
        private Action<string, long> onSuccess { get; set; }
        /// <summary>
        /// Receives a code and a message on every failure path: the HTTP status, the server
        /// envelope code, or the bad-request and timeout constants.
        /// </summary>
        private Action<int, string> onFail { get; set; }

        /// <summary>
        /// Each callback has one slot, so a second registration overwrites the first.
        /// </summary>
        public void RegisterAuthenticationListener(Action<string, long> onSuccess, Action<int, string> onFail)
        {
            this.onSuccess = onSuccess;
            this.onFail = onFail;
        }

        public void AuthenticateAccount(AuthenticationProvider provider, string providerKey, bool isRefresh = true)
        {
            string cacheProviderKey = PlayerPrefs.GetString("ALLATRO.Sdk.Services.Authentication_provider_key", string.Empty);
            // When isRefresh is true (the default) the cache is bypassed. Otherwise the cached
            // token is reused only if it was issued for this same key and is still valid.
            if (isRefresh || !cacheProviderKey.Equals(providerKey))
            {
                // The key is stored with the token it gets, so a failed request leaves the cached
                // key naming the cached token's account.
                GetAccessToken(provider, providerKey);
            }
            else if (tokenController.IsTokenValid())
            {
                if (onSuccess != null)
                    onSuccess.Invoke(tokenController.accessToken, tokenController.userId);
            }
            else
            {
                G2Logger.Log("Cached access token is invalid");
                // The key matches, but the token is empty, expired or has a zero user id, so a
                // fresh one is requested.
                GetAccessToken(provider, providerKey);
            }
        }

        private void GetAccessToken(AuthenticationProvider provider, string providerKey)
        {
            try
            {
                int deviceOS = 0;
                StringBuilder builder = new StringBuilder();
                builder.Append("auth/token");
                builder.Append("?provider=" + (int)provider);
                // The key is escaped because it is placed in a query string. For example, a key
                // containing '&' would otherwise start a new parameter.
                builder.Append("&provider_key=" + Uri.EscapeDataString(providerKey));
                builder.Append("&device_os=" + deviceOS);
                HTTPRequest request;
                // When preparation fails, as the failure message reports, nothing is sent and
                // onFail receives a bad-request code.
                if (SdkManager.Instance.PrepareRequest(builder.ToString(), HTTPMethods.Get, OnAuthenticateAccount, out request))
                {
                    G2Logger.Log("AuthenticateAccount: " + request.Uri);
                    // The tag carries this request's key to the callback, so the key saved on
                    // success is the one the token was issued for.
                    request.Tag = providerKey;
                    request.Send();
                }
                else if (onFail != null)
                    onFail.Invoke(AuthenticationConstants.HTTP_BAD_REQUEST, "Bad Request: Sdk manager is not initialized");
            }
            catch (Exception e)
            {
                // Exceptions raised while building or sending go to onFail as a bad request
                // instead of reaching the caller.
                if (onFail != null)
                    onFail.Invoke(AuthenticationConstants.HTTP_BAD_REQUEST, "Bad Request: " + e);
            }
        }

        private void OnAuthenticateAccount(HTTPRequest request, HTTPResponse response)
        {
            // A null response is reported as a timeout caused by network problems.
            if (response == null)
            {
                if (onFail != null)
                    onFail.Invoke(AuthenticationConstants.HTTP_TIMEOUT, "Request Time-out: Network connection problems");
            }
            else
            {
                G2Logger.Log("Token response: StatusCode=" + response.StatusCode);
                // Success has two layers: first the HTTP status, then the code inside the server's
                // JSON envelope.
                if (response.IsSuccess)
                {
                    ServerResponse<object> serverResponse = JsonConvert.DeserializeObject<ServerResponse<object>>(response.DataAsText);
                    if (serverResponse.IsSuccess())
                    {
                        // The envelope's data arrives as a loose object, so its JSON text is
                        // parsed a second time as a TokenResponse.
                        TokenResponse tokenResponse = JsonConvert.DeserializeObject<TokenResponse>(serverResponse.data.ToString());
                        // Updates both the in-memory and the persisted token and key before the
                        // listener sees them.
                        PlayerPrefs.SetString("ALLATRO.Sdk.Services.Authentication_provider_key", (string)request.Tag);
                        tokenController.SaveToCache(tokenResponse);
                        if (onSuccess != null)
                            onSuccess.Invoke(tokenController.accessToken, tokenController.userId);
                    }
                    else if (onFail != null)
                        onFail.Invoke(serverResponse.code, Convert.ToString(serverResponse.data));
                }
                else if (onFail != null)
                    onFail.Invoke(response.StatusCode, response.Message + ": " + response.DataAsText);
            }
        }
    }
}
