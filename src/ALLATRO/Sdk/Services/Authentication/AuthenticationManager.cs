/*
 * A singleton MonoBehaviour that registers itself with SdkManager as the authentication service
 * and forwards each public call to one of three helpers. The first instance keeps its GameObject
 * across scene loads, and later copies destroy theirs. The helpers and the token controller are
 * created in Init during Awake, so the forwarding methods rely on Awake having run. Each helper is
 * built with this manager passed in.
 */
using UnityEngine;
using BestHTTP;
using ALLATRO.Sdk.Utils;
using Newtonsoft.Json;
using ALLATRO.Sdk.Services.Manager;
using ALLATRO.Sdk.Services.Interfaces;

namespace ALLATRO.Sdk.Services.Authentication
{
    public class AuthenticationManager : MonoBehaviour, IAuthenticationManager, IG2Service
    {
        private static AuthenticationManager instance;

        private AuthenticationByTokenHelper authenByTokenHelper;
        private LinkAccountHelper linkAccountHelper;
        private AuthenticationByCodeHelper authenByCodeHelper;

        public TokenController tokenController { get; private set; }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);

                SdkManager.Instance.RegisterService(ServiceType.AUTHENTICATION, this);
                Init();
            }
            else if (this != instance)
            {
                // A second instance removes its whole GameObject, so other components on that
                // object go with it.
                Destroy(gameObject);
            }
        }

        private void OnDestroy()
        {
            // This also runs for duplicates destroyed in Awake, which never registered themselves.
            SdkManager.Instance.UnregisterService(ServiceType.AUTHENTICATION, this);
        }
        
        private void Init()
        {
            authenByTokenHelper = new AuthenticationByTokenHelper(this);
            linkAccountHelper = new LinkAccountHelper(this);
            authenByCodeHelper = new AuthenticationByCodeHelper(this);

            tokenController = new TokenController();
        }

        public void RegisterAuthenticationListener(System.Action<string, long> onSuccess, System.Action<int, string> onFail)
        {
            authenByTokenHelper.RegisterAuthenticationListener(onSuccess, onFail);
        }

        public void AuthenticateAccount(AuthenticationProvider provider, string providerKey, bool isRefresh = false)
        {
            authenByTokenHelper.AuthenticateAccount(provider, providerKey, isRefresh);
        }

        /// <summary>
        /// Returns whatever the token controller holds, without checking whether it is still valid.
        /// </summary>
        public string GetCachedAccessToken()
        {
            return tokenController.accessToken;
        }

        public long GetCachedUserId()
        {
            return tokenController.userId;
        }

        public void RegisterLinkAccountListener(System.Action onSuccess, System.Action<int, string> onFail)
        {
            linkAccountHelper.RegisterLinkAccountListener(onSuccess, onFail);
        }

        public void LinkAccount(AuthenticationProvider provider, string providerKey)
        {
            linkAccountHelper.LinkAccount(provider, providerKey);
        }

        public void RegisterAccountLinkCodeListener(
            System.Action<string> onGetLinkCodeSuccess,
            System.Action<int, string> onGetLinkCodeFail,
            System.Action<string, long> onAuthenticateLinkCodeSuccess,
            System.Action<int, string> onAuthenticateLinkCodeFail)
        {
            authenByCodeHelper.RegisterAccountLinkCodeListener(onGetLinkCodeSuccess, onGetLinkCodeFail,
                onAuthenticateLinkCodeSuccess, onAuthenticateLinkCodeFail);
        }

        public void GetAccountLinkCode()
        {
            authenByCodeHelper.GetAccountLinkCode();
        }

        public void AuthenticateAccountLinkCode(AuthenticationProvider provider, string providerKey, string accountLinkCode)
        {
            authenByCodeHelper.AuthenticateAccountLinkCode(provider, providerKey, accountLinkCode);
        }
        
    }
}
