/*
 * Runs a two-step account link through a one-time code. GetAccountLinkCode asks the server for a
 * code, and AuthenticateAccountLinkCode posts that code with a provider and key to receive tokens.
 * Listeners are set through RegisterAccountLinkCodeListener, and each is null-checked, so a step
 * with no listener drops its result. Both requests attach the cached access token only while
 * tokenController reports it valid. A successful verify saves the new token into that controller
 * before reporting its access token and user id. Setup failures are reported as 400, a missing
 * response as 408, and other errors with the server status.
 */
using BestHTTP;
using ALLATRO.Sdk.Services.Interfaces;
using ALLATRO.Sdk.Services.Manager;
using ALLATRO.Sdk.Utils;
using UnityEngine;
using Newtonsoft.Json;
using System;

namespace ALLATRO.Sdk.Services.Authentication
{
    public class AuthenticationByCodeHelper : AuthenticationHelper
    {
        public AuthenticationByCodeHelper(AuthenticationManager manager) : base(manager)
        {
        }

        private System.Action<string> onGetCodeSuccess { get; set; }
        private System.Action<int, string> onGetCodeFail { get; set; }
        private System.Action<string, long> onAuthenticateCodeSuccess { get; set; }
        private System.Action<int, string> onAuthenticateCodeFail { get; set; }

        /// <summary>
        /// Replaces all four listeners at once; passing null for one silences that outcome.
        /// </summary>
        public void RegisterAccountLinkCodeListener(System.Action<string> onGetLinkCodeSuccess,
            System.Action<int, string> onGetLinkCodeFail,
            System.Action<string, long> onAuthenticateLinkCodeSuccess,
            System.Action<int, string> onAuthenticateLinkCodeFail)
        {
            onGetCodeSuccess = onGetLinkCodeSuccess;
            onGetCodeFail = onGetLinkCodeFail;
            onAuthenticateCodeSuccess = onAuthenticateLinkCodeSuccess;
            onAuthenticateCodeFail = onAuthenticateLinkCodeFail;
        }

        public void GetAccountLinkCode()
        {
            try
            {
                HTTPRequest request;
                // The handler is wired here so the response arrives in OnGetAccountLinkCode. A
                // false result from PrepareRequest is reported as an uninitialized SDK manager
                // with code 400.
                if (SdkManager.Instance.PrepareRequest(AuthenticationConstants.GET_ACCOUNT_LINK_CODE_ROUTE, HTTPMethods.Get,
                    OnGetAccountLinkCode, out request))
                {
                    G2Logger.Log("GetAccountLinkCode: " + request.Uri);
                    // The header is optional: without a valid token the request goes out with no
                    // auth header.
                    if (tokenController.IsTokenValid())
                    {
                        request.AddHeader("X-Auth-Token", tokenController.accessToken);
                    }

                    request.Send();
                }
                else
                {
                    if (onGetCodeFail != null)
                        onGetCodeFail(AuthenticationConstants.HTTP_BAD_REQUEST, "Bad Request: Sdk manager is not initialized");
                }
            }
            catch (Exception ex)
            {
                // Any exception while building or sending the request is mapped to 400 with the
                // exception text appended.
                if (onGetCodeFail != null)
                    onGetCodeFail(AuthenticationConstants.HTTP_BAD_REQUEST, "Bad Request: " + ex);
            }
        }

        public void AuthenticateAccountLinkCode(AuthenticationProvider provider, string providerKey, string accountLinkCode)
        {
            try
            {
                HTTPRequest request;
                if (SdkManager.Instance.PrepareRequest(AuthenticationConstants.AUTHENTICATE_ACCOUNT_LINK_CODE_ROUTE, HTTPMethods.Post,
                    OnAuthenticateAccountLinkCode, out request))
                {
                    G2Logger.Log("AuthenticateAccountLinkCode: " + request.Uri);
                    if (tokenController.IsTokenValid())
                    {
                        request.AddHeader("X-Auth-Token", tokenController.accessToken);
                    }

                    request.AddField("code", accountLinkCode);
                    // The provider is sent as its enum's underlying integer; for example, a member
                    // with value 2 is sent as "2".
                    request.AddField("provider", ((int)provider).ToString());
                    request.AddField("provider_key", providerKey);

                    request.Send();
                }
                else
                {
                    if (onAuthenticateCodeFail != null)
                        onAuthenticateCodeFail(AuthenticationConstants.HTTP_BAD_REQUEST, "Bad Request: Sdk manager is not initialized");
                }
            }
            catch (Exception ex)
            {
                if (onAuthenticateCodeFail != null)
                    onAuthenticateCodeFail(AuthenticationConstants.HTTP_BAD_REQUEST, "Bad Request: " + ex);
            }
        }

        #region Http request handler
        private void OnGetAccountLinkCode(HTTPRequest request, HTTPResponse response)
        {
            // A null response is treated as a network timeout and reported with 408.
            if (response == null)
            {
                if (onGetCodeFail != null)
                    onGetCodeFail(AuthenticationConstants.HTTP_TIMEOUT, "Request Time-out: Network connection problems");
            }
            else if (response.IsSuccess)
            {
                // A successful body is read as LinkCodeResponse, and only its code field is passed
                // on.
                LinkCodeResponse linkCodeResponse = JsonConvert.DeserializeObject<LinkCodeResponse>(response.DataAsText);
                if (onGetCodeSuccess != null)
                    onGetCodeSuccess(linkCodeResponse.code);
            }
            else 
            {
                if (onGetCodeFail != null)
                    onGetCodeFail(response.StatusCode, response.Message + ":" + response.DataAsText);
            }
        }
        
        private void OnAuthenticateAccountLinkCode(HTTPRequest request, HTTPResponse response)
        {
            if (response == null)
            {
                if (onAuthenticateCodeFail != null)
                    onAuthenticateCodeFail(AuthenticationConstants.HTTP_TIMEOUT, "Request Time-out: Network connection problems");
            }
            else if (response.IsSuccess)
            {
                // Success has two levels: the HTTP status, then the envelope's own IsSuccess. The
                // envelope's data is turned back into text with ToString and parsed again as
                // TokenResponse.
                ServerResponse<object> serverResponse = JsonConvert.DeserializeObject<ServerResponse<object>>(response.DataAsText);

                if (serverResponse.IsSuccess())
                {
                    // handle data
                    TokenResponse tokenResponse = JsonConvert.DeserializeObject<TokenResponse>(serverResponse.data.ToString());

                    // set save info
                    tokenController.SaveToCache(tokenResponse);
                    // The token is saved before notifying, so the values read from tokenController
                    // here are the new ones.
                    if (onAuthenticateCodeSuccess != null)
                        onAuthenticateCodeSuccess(tokenController.accessToken, tokenController.userId);
                }
                else
                {
                    // An application-level failure passes the envelope's code and its data as
                    // text, not the HTTP status.
                    if (onAuthenticateCodeFail != null)
                        onAuthenticateCodeFail(serverResponse.code, Convert.ToString(serverResponse.data));
                }
            }
            else
            {
                if (onAuthenticateCodeFail != null)
                    onAuthenticateCodeFail(response.StatusCode, response.Message + ": " + response.DataAsText);
            }
        }
        #endregion
    }
}
