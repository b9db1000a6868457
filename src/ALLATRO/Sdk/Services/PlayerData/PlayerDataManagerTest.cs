/*
 * Unity test component that drives the SDK by hand. Its public methods trigger authentication,
 * load, save and conflict resolution, and its callbacks log what comes back. Start registers the
 * listeners before any of those can run. A successful authentication initializes the player data
 * manager with the inspector's playerId, so authentication has to come first. Data from the
 * callbacks arrives as loosely typed objects and is converted to PlayerDataTest through its JSON
 * text.
 */
using ALLATRO.Sdk.Services.Interfaces;
using ALLATRO.Sdk.Services.Manager;
using Newtonsoft.Json;
using UnityEngine;

namespace ALLATRO.Sdk.Services.PlayerData
{
    public class PlayerDataManagerTest : MonoBehaviour
    {
        public int playerId;
        public int testLevel;
        public DataId selectedData;
        public AuthenticationProvider authenticationProvider = AuthenticationProvider.GOOGLE;
        public string providerKey;

        private PlayerDataTest defaultData;

        void Start()
        {
            SdkManager.Instance.PlayerDataManager.RegisterListener(OnLoad, OnSave, OnDataConflict);
            SdkManager.Instance.AuthenticationManager.RegisterAuthenticationListener(OnAuthenticateAccountSuccess, OnAuthenticateAccountFail);

            // The saved payload is fixed at Start from testLevel; later inspector changes to
            // testLevel are not picked up.
            defaultData = new PlayerDataTest();
            defaultData.LevelMax = testLevel;
        }

        public void LoadData()
        {
            SdkManager.Instance.PlayerDataManager.LoadPlayerData();
        }

        public void SaveData()
        {
            SdkManager.Instance.PlayerDataManager.SavePlayerData(defaultData);
        }

        public void ResolveConflict()
        {
            SdkManager.Instance.PlayerDataManager.ResolveConflict(selectedData);
        }

        public void AuthenticateAccount()
        {
            // Passing false lets the cached token be reused when the key matches and the token is
            // still valid.
            SdkManager.Instance.AuthenticationManager.AuthenticateAccount(authenticationProvider, providerKey, false);
        }

        void OnLoad(int statusCode, object data)
        {
            PlayerDataTest playerData = null;
            // Non-success codes may still carry data, which is parsed when it is present.
            if (statusCode == SdkReturnCode.SUCCESS)
                playerData = JsonConvert.DeserializeObject<PlayerDataTest>(data.ToString());
            else if (data != null)
                playerData = JsonConvert.DeserializeObject<PlayerDataTest>(data.ToString());

            if (playerData != null)
                Debug.Log("OnLoad: playerData=" + JsonConvert.SerializeObject(playerData));
            else
                Debug.Log("OnLoad: playerData=null");
        }

        void OnSave(int statusCode)
        {
            Debug.Log("OnSave: Status Code=" + statusCode);
        }

        void OnDataConflict(System.Object localData, System.Object remoteData)
        {
            Debug.Log("Data conflict");
            PlayerDataTest local = JsonConvert.DeserializeObject<PlayerDataTest>(localData.ToString());
            Debug.Log("Local: " + JsonConvert.SerializeObject(local));

            PlayerDataTest remote = JsonConvert.DeserializeObject<PlayerDataTest>(remoteData.ToString());
            Debug.Log("Remote: " + JsonConvert.SerializeObject(remote));
        }

        void OnAuthenticateAccountSuccess(string accessToken, long userId)
        {
            // The log shows only whether a token exists, never the token itself.
            Debug.Log(string.Format("OnAuthenticateAccountSuccess: accessToken={0}, UserId={1}", string.IsNullOrEmpty(accessToken) ? "<none>" : "<hidden>", userId));
            SdkManager.Instance.PlayerDataManager.Initialize(playerId);
        }

        void OnAuthenticateAccountFail(int httpStatusCode, string message)
        {
            Debug.Log("OnAuthenticateAccountFail: " + httpStatusCode + " - " + message);
        }
    }
}
