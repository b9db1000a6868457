/*
 * Posts JSON bodies to a tracking server chosen once from the sandbox flag and only logs the
 * outcome, so callers learn nothing about success or failure.
 */
using BestHTTP;
using ALLATRO.Sdk.Utils;
using System;
using System.Text;

namespace ALLATRO.Sdk.Services.Tracking
{
    public class RequestHelper
    {
        public string serverUrl { get; private set; }
        
        public RequestHelper(bool isSandbox)
        {
            if (isSandbox)
            {
                serverUrl = Constants.SERVER_SANDBOX_URL;
            }
            else
            {
                serverUrl = Constants.SERVER_RELEASE_URL;
            }
        }

        public void MakeApiCall(string apiRoute, string clientId, string rawData)
        {
            Uri url = new Uri(serverUrl + apiRoute);
            G2Logger.Log(url.ToString());

            var request = new HTTPRequest(url, HTTPMethods.Post, OnRequestCallback);
            request.UseAlternateSSL = false;
            request.AddHeader(Constants.CLIENT_ID_HEADER, clientId);
            request.AddHeader(Constants.CONTENT_TYPE_HEADER, "application/json");
            request.RawData = Encoding.UTF8.GetBytes(rawData);
            // Content-Length counts UTF-8 bytes, not characters: "é" is one character but two
            // bytes.
            request.AddHeader(Constants.CONTENT_LENGTH_HEADER, request.RawData.Length.ToString());
            request.Send();
        }

        private void OnRequestCallback(HTTPRequest request, HTTPResponse response)
        {
            // BestHTTP gives a null response when none was received, and that case is logged as a
            // timeout.
            if (response == null)
            {
                G2Logger.Log("Request timeout");
            }
            else
            {
                G2Logger.Log("HttpStatusCode: " + response.StatusCode);
                G2Logger.Log("Data: " + response.DataAsText);
            }
        }
    }
}
