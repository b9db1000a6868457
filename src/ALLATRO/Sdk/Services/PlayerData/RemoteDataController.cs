/*
 * Loads and saves the player's Snapshot on the server's player route, with the access token in the
 * X-Auth-Token header. Load clears the held remote snapshot and sends a GET. Its callback stores
 * the unwrapped snapshot and reports success or a status code to
 * PlayerDataManager.OnLoadDataFromServer. Save and Resolve both POST JSON through SaveToServer,
 * but only Save's callback reports back to the manager. Resolve's callback just logs the result.
 */
using BestHTTP;
using ALLATRO.Sdk.Services.Interfaces;
using ALLATRO.Sdk.Services.Manager;
using ALLATRO.Sdk.Utils;
using Newtonsoft.Json;
using System;
using System.Text;

namespace ALLATRO.Sdk.Services.PlayerData
{
    public class RemoteDataController : DataController
    {
        /// <summary>
        /// The last snapshot the server returned; null until a load succeeds, and reset at the
        /// start of each load.
        /// </summary>
        private Snapshot remoteSnapshot;

        public RemoteDataController(PlayerDataManager manager) : base(manager)
        {
        }

        public override Snapshot GetSnapshot()
        {
            return remoteSnapshot;
        }

        public void Load(string accessToken, long playerId)
        {
            // Cleared first so that a failed load leaves no older server snapshot behind for
            // Resolve to compare against.
            remoteSnapshot = null;

            HTTPRequest request;
            // playerId goes in the query string. If the request cannot be prepared, the manager is
            // told at once with INVALID_PARAMS.
            if (SdkManager.Instance.PrepareRequest(PlayerDataConstants.LOAD_PLAYER_DATA_ROUTE + "?player_id=" + playerId, HTTPMethods.Get, OnLoadData, out request))
            {
                G2Logger.Log("Loading data from server: " + request.Uri);
                request.AddHeader("X-Auth-Token", accessToken);
                request.Send();
            }
            else
            {
                manager.OnLoadDataFromServer(false, DataStatusCode.INVALID_PARAMS);
            }
        }

        /// <summary>
        /// dataToSave is the snapshot JSON produced by the local controller's Save.
        /// </summary>
        public void Save(string dataToSave, string accessToken)
        {
            SaveToServer(dataToSave, accessToken, OnSaveData);
        }

        public void Resolve(Snapshot selectedSnapshot, string accessToken)
        {
            if (selectedSnapshot != null)
            {
                // Keeps the resolved version ahead of the server's copy. For example, a chosen
                // snapshot at version 3 against remote version 5 is sent as version 6. An equal
                // version is sent unchanged, and the caller's snapshot object is modified in
                // place.
                if (remoteSnapshot != null && selectedSnapshot.version < remoteSnapshot.version)
                    selectedSnapshot.version = remoteSnapshot.version + 1;
                var dataToSave = JsonConvert.SerializeObject(selectedSnapshot);
                SaveToServer(dataToSave, accessToken, OnResolve);
            }
        }

        private void SaveToServer(string data, string accessToken, OnRequestFinishedDelegate callback)
        {
            HTTPRequest request;
            if (SdkManager.Instance.PrepareRequest(PlayerDataConstants.SAVE_PLAYER_DATA_ROUTE, HTTPMethods.Post, callback, out request))
            {
                G2Logger.Log(string.Format("Saving to server: {0} with data: {1}", request.Uri, data));
                request.AddHeader("X-Auth-Token", accessToken);
                request.AddHeader(PlayerDataConstants.CONTENT_TYPE_KEY, PlayerDataConstants.CONTENT_TYPE_VALUE);
                // The body is the JSON as UTF-8 bytes, matching the Content-Type header.
                request.RawData = Encoding.UTF8.GetBytes(data);
                request.Send();
            }
            else
            {
                // Both Save and Resolve use this path, so a resolve that cannot be prepared also
                // reaches OnSaveDataToServer.
                manager.OnSaveDataToServer(false, DataStatusCode.INVALID_PARAMS);
            }
        }

        private void OnLoadData(HTTPRequest request, HTTPResponse response)
        {
            if (response == null)
            {
                G2Logger.Log("Load data from server result: Network connection problems");
                // No response means network problems, reported as NETWORK_ERROR (408).
                manager.OnLoadDataFromServer(false, DataStatusCode.NETWORK_ERROR);
            }
            else
            {
                G2Logger.Log(string.Format("Load data from server result: StatusCode={0}, Message={1}", response.StatusCode, response.DataAsText));
                if (response.IsSuccess)
                {
                    ServerResponse<System.Object> serverResponse = JsonConvert.DeserializeObject<ServerResponse<System.Object>>(response.DataAsText);
                    // The server can answer with HTTP success but a failure code in its envelope;
                    // that envelope code is what the manager receives.
                    if (serverResponse.IsSuccess())
                    {
                        // The envelope data is a loose object, so its JSON text is parsed again as
                        // a Snapshot.
                        remoteSnapshot = JsonConvert.DeserializeObject<Snapshot>(serverResponse.data.ToString());
                        // On success the manager receives the HTTP status code, not a
                        // DataStatusCode value.
                        manager.OnLoadDataFromServer(true, response.StatusCode);
                    }
                    else
                    {
                        manager.OnLoadDataFromServer(false, serverResponse.code);
                    }
                }
                else
                    manager.OnLoadDataFromServer(false, response.StatusCode);
            }
        }

        private void OnSaveData(HTTPRequest request, HTTPResponse response)
        {
            if (response == null)
            {
                G2Logger.Log("Save data to server result: Network connection problems");
                manager.OnSaveDataToServer(false, DataStatusCode.NETWORK_ERROR);
            }
            else
            {
                G2Logger.Log(string.Format("Save data to server result: StatusCode={0}, Message={1}", response.StatusCode, response.DataAsText));
                if (response.IsSuccess)
                {
                    ServerResponse<System.Object> serverResponse = JsonConvert.DeserializeObject<ServerResponse<System.Object>>(response.DataAsText);
                    if (serverResponse.IsSuccess())
                    {
                        manager.OnSaveDataToServer(true, response.StatusCode);
                    }
                    else
                        manager.OnSaveDataToServer(false, serverResponse.code);
                }
                else
                    manager.OnSaveDataToServer(false, response.StatusCode);
            }
        }

        private void OnResolve(HTTPRequest request, HTTPResponse response)
        {
            // Resolve results are only logged; the manager is not notified in either case.
            if (response == null)
            {
                G2Logger.Log("On resolve data conflict result: Network connection problems");
            }
            else
            {
                G2Logger.Log(string.Format("On resolve data result: StatusCode={0}, Message={1}", response.StatusCode, response.DataAsText));
            }
        }
    }
}
