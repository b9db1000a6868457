/*
 * Links another provider key to the signed-in account. It POSTs the provider and key to
 * auth/provider/link with the current access token in the X-Auth-Token header. LinkAccount sends
 * nothing unless the shared TokenController holds a valid token, so authentication must succeed
 * first. OnLinkAccount reports the outcome through the listeners. A missing response, an HTTP
 * error and a non-success envelope code each go to onFail.
 */
using BestHTTP;
using ALLATRO.Sdk.Services.Interfaces;
using ALLATRO.Sdk.Services.Manager;
using ALLATRO.Sdk.Utils;
using Newtonsoft.Json;
using System;

namespace ALLATRO.Sdk.Services.Authentication
{
    public class LinkAccountHelper : AuthenticationHelper
    {
        public LinkAccountHelper(AuthenticationManager manager) : base(manager)
        {
        }

        private Action onSuccess { get; set; }
        private Action<int, string> onFail { get; set; }

        /// <summary>
        /// Overwrites any earlier listeners; a callback left null drops its result without notice.
        /// </summary>
        public void RegisterLinkAccountListener(Action onSuccess, Action<int, string> onFail)
        {
            this.onSuccess = onSuccess;
            this.onFail = onFail;
        }

        public void LinkAccount(AuthenticationProvider provider, string providerKey)
        {
            // A valid token needs a non-empty value, a future expiry and a positive user id.
            // Otherwise no request is made and onFail is told to log in first.
            if (tokenController.IsTokenValid())
            {
                try
                {
                    HTTPRequest request;
                    if (SdkManager.Instance.PrepareRequest("auth/provider/link", HTTPMethods.Post, OnLinkAccount, out request))
                    {
                        G2Logger.Log("LinkAccount: " + request.Uri);
                        request.AddHeader("X-Auth-Token", tokenController.accessToken);
                        // The provider enum is sent as its integer value in a form field.
                        request.AddField("provider", ((int)provider).ToString());
                        request.AddField("provider_key", providerKey);
                        request.Send();
                    }
                    else if (onFail != null)
                        onFail.Invoke(AuthenticationConstants.HTTP_BAD_REQUEST, "Bad Request: Sdk manager is not initialized");
                }
                catch (Exception e)
                {
                    if (onFail != null)
                        onFail.Invoke(AuthenticationConstants.HTTP_BAD_REQUEST, "Bad Request: " + e);
                }
            }
            else if (onFail != null)
                onFail.Invoke(AuthenticationConstants.HTTP_BAD_REQUEST, "You have to login before link account");
        }

        private void OnLinkAccount(HTTPRequest request, HTTPResponse response)
        {
            if (response == null)
            {
                // A null response is reported as a timeout.
                if (onFail != null)
                    onFail.Invoke(AuthenticationConstants.HTTP_TIMEOUT, "Request Time-out: Network connection problems");
            }
            else if (response.IsSuccess)
            {
                ServerResponse<object> serverResponse = JsonConvert.DeserializeObject<ServerResponse<object>>(response.DataAsText);
                // Success means the envelope code equals SdkReturnCode.SUCCESS. No data is passed
                // on, so onSuccess takes no arguments.
                if (serverResponse.code == SdkReturnCode.SUCCESS)
                {
                    if (onSuccess != null)
                        onSuccess.Invoke();
                }
                else if (onFail != null)
                    onFail.Invoke(serverResponse.code, Convert.ToString(serverResponse.data));
            }
            else if (onFail != null)
                onFail.Invoke(response.StatusCode, response.Message + ": " + response.DataAsText);
        }
    }
}
