// Replacement of the BestHTTP library (no registry serves it): the members the scripts call, over
// System.Net.Http.HttpClient, which honours HttpClient.DefaultProxy. The request runs in the
// background; its callback runs on the engine's main thread at the start of the next frame, in the
// order the requests were sent. With no network (Application.internetReachability) it fails (Error);
// with no answer within its Timeout it times out (TimedOut), and the engine's frame waits that long.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch }

    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private readonly HTTPMethods method;
        private readonly OnRequestFinishedDelegate callback;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            method = methodType;
            this.callback = callback;
        }

        public Uri Uri { get; private set; }
        public object Tag { get; set; }
        public HTTPRequestStates State { get; private set; } = HTTPRequestStates.Initial;
        public Exception Exception { get; private set; }
        public byte[] RawData { get; set; }
        /// <summary>
        /// Stored but never read in this stub, so every request goes through HttpClient; BestHTTP
        /// uses this flag to pick its own TLS handler.
        /// </summary>
        public bool UseAlternateSSL { get; set; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);

        public void AddHeader(string name, string value) => headers.Add(new KeyValuePair<string, string>(name, value));

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            var running = Run();
            EngineLoop.WaitFor(running);
            // Callbacks run in the order the requests were sent.
            EngineLoop.RunOnMainThread(() => callback?.Invoke(this, running.Result));
            return this;
        }

        private async Task<HTTPResponse> Run()
        {
            HTTPResponse response = null;
            try
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                    throw new HttpRequestException("The Internet connection appears to be offline.");
                using (var client = new HttpClient(new HttpClientHandler { Proxy = HttpClient.DefaultProxy, UseProxy = true }) { Timeout = Timeout })
                using (var message = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), Uri))
                {
                    if (RawData != null) message.Content = new ByteArrayContent(RawData);
                    else if (fields.Count > 0) message.Content = new FormUrlEncodedContent(fields);
                    foreach (var header in headers)
                    {
                        if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                        {
                            if (message.Content == null) message.Content = new ByteArrayContent(new byte[0]);
                            message.Content.Headers.Remove(header.Key);
                            message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (var answer = await client.SendAsync(message))
                    {
                        response = new HTTPResponse((int)answer.StatusCode, answer.ReasonPhrase, await answer.Content.ReadAsByteArrayAsync());
                        State = HTTPRequestStates.Finished;
                    }
                }
            }
            catch (TaskCanceledException e)
            {
                Exception = e;
                State = HTTPRequestStates.TimedOut;
            }
            catch (HttpRequestException e)
            {
                Exception = e;
                // Any socket failure, such as a refused connection or an unknown host, gives
                // ConnectionTimedOut in this stub. BestHTTP keeps that state for a connect that
                // outlasts its connect timeout and reports other connection failures as Error.
                State = e.InnerException is System.Net.Sockets.SocketException ? HTTPRequestStates.ConnectionTimedOut : HTTPRequestStates.Error;
            }
            catch (Exception e)
            {
                Exception = e;
                State = HTTPRequestStates.Error;
            }
            return response;
        }
    }

    public class HTTPResponse
    {
        internal HTTPResponse(int statusCode, string message, byte[] data)
        {
            StatusCode = statusCode;
            Message = message;
            Data = data;
        }

        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        public byte[] Data { get; private set; }
        /// <summary>
        /// Only 2xx counts as success in this stub. BestHTTP's IsSuccess also counts 304 Not
        /// Modified.
        /// </summary>
        public bool IsSuccess => StatusCode >= 200 && StatusCode < 300;
        public string DataAsText => Data == null ? null : Encoding.UTF8.GetString(Data);

        public Texture2D DataAsTexture2D
        {
            get
            {
                // As BestHTTP on the engine: null only without data; a body that is no image gives
                // the engine's 8x8 placeholder texture.
                if (Data == null) return null;
                var texture = new Texture2D(8, 8);
                texture.LoadImage(Data);
                return texture;
            }
        }
    }
}
