/*
 * A scene harness for the authentication service. On Start it registers callbacks for the token,
 * link and link-code flows. The public methods send each request using the inspector's provider
 * and key. Callback results stored in fields feed later calls: the code saved by
 * OnGetLinkCodeSuccess is what AuthenticateAccountLinkCode sends, and PrintAuthenticationInfo
 * shows the token and user id stored most recently.
 */
using UnityEngine;
using ALLATRO.Sdk.Services.Manager;
using ALLATRO.Sdk.Services.Interfaces;

namespace ALLATRO.Sdk.Services.Authentication
{
    public class AuthenticationTest : MonoBehaviour
    {
        public AuthenticationProvider provider = AuthenticationProvider.GOOGLE;
        public string providerKey = "1000";

        private string accessToken;
        private long userId;
        private string accountLinkCode;

        private void Start()
        {
            SdkManager.Instance.AuthenticationManager.RegisterAuthenticationListener(OnAuthenticateAccountSuccess, OnAuthenticateAccountFail);
            SdkManager.Instance.AuthenticationManager.RegisterLinkAccountListener(OnLinkAccountSuccess, OnLinkAccountFail);
            // Verify outcomes are routed to the same handlers as token authentication, so both
            // flows update accessToken and userId in the same way.
            SdkManager.Instance.AuthenticationManager.RegisterAccountLinkCodeListener(OnGetLinkCodeSuccess, OnGetLinkCodeFail, OnAuthenticateAccountSuccess, OnAuthenticateAccountFail);
        }

        public void AuthenticateAccount()
        {
            SdkManager.Instance.AuthenticationManager.AuthenticateAccount(provider, providerKey);
        }

        public void LinkAccount()
        {
            SdkManager.Instance.AuthenticationManager.LinkAccount(provider, providerKey);
        }

        public void GetAccountLinkCode()
        {
            SdkManager.Instance.AuthenticationManager.GetAccountLinkCode();
        }

        public void AuthenticateAccountLinkCode()
        {
            // Sends whatever code is stored, which is null until GetAccountLinkCode has succeeded.
            SdkManager.Instance.AuthenticationManager.AuthenticateAccountLinkCode(provider, providerKey, accountLinkCode);
        }

        public void PrintAuthenticationInfo()
        {
            Debug.Log("Access token: " + accessToken);
            Debug.Log("User Id: " + userId);
        }

        #region Authentication callback
        private void OnAuthenticateAccountSuccess(string accessToken, long userId)
        {
            Debug.Log(string.Format("OnAuthenticateAccountSuccess: accessToken={0}, UserId={1}", accessToken, userId));
            this.accessToken = accessToken;
            this.userId = userId;
        }

        private void OnAuthenticateAccountFail(int httpStatusCode, string message)
        {
            Debug.Log("OnAuthenticateAccountFail: " + httpStatusCode + " - " + message);
        }

        private void OnLinkAccountSuccess()
        {
            Debug.Log("OnLinkAccountSuccess");
        }

        private void OnLinkAccountFail(int httpStatusCode, string message)
        {
            Debug.Log("OnLinkAccountFail: " + httpStatusCode + " - " + message);
        }

        private void OnGetLinkCodeSuccess(string accountLinkCode)
        {
            Debug.Log("OnGetLinkCodeSuccess: " + accountLinkCode);
            this.accountLinkCode = accountLinkCode;
        }

        private void OnGetLinkCodeFail(int httpStatusCode, string message)
        {
            Debug.Log("OnGetLinkCodeFail: " + httpStatusCode + " - " + message);
        }

        private void OnAuthenticateAccountLinkCodeSuccess(string accessToken, long userId)
        {
            Debug.Log("OnAuthenticateAccountLinkCodeSuccess: " + accessToken + "; UserId = " + userId);
            this.accessToken = accessToken;
            this.userId = userId;
        }

        private void OnAuthenticateAccountLinkCodeFail(int httpStatusCode, string message)
        {
            Debug.Log("OnAuthenticateAccountLinkCodeFail: "  + httpStatusCode + " - " + message);
        }
        #endregion
    }
}
