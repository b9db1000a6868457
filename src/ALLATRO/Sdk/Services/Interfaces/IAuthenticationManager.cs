/*
 * Declares the sign-in and account-link service. Each operation reports through listeners
 * registered beforehand, not through return values, so registration must come before the call.
 */
using System;

namespace ALLATRO.Sdk.Services.Interfaces
{
    /// <summary>
    /// Sign-in, account linking and link codes, as SdkManager hands them out.
    /// </summary>
    public interface IAuthenticationManager
    {
        /// <summary>
        /// The success pair carries a string and a long, the same types that GetCachedAccessToken
        /// and GetCachedUserId return.
        /// </summary>
        void RegisterAuthenticationListener(Action<string, long> onSuccess, Action<int, string> onFail);
        void AuthenticateAccount(AuthenticationProvider provider, string providerKey, bool isRefresh = false);
        string GetCachedAccessToken();
        long GetCachedUserId();
        void RegisterLinkAccountListener(Action onSuccess, Action<int, string> onFail);
        void LinkAccount(AuthenticationProvider provider, string providerKey);
        /// <summary>
        /// The code-request results take a string or an int and message. The code-sign-in results
        /// mirror the sign-in listener's signatures.
        /// </summary>
        void RegisterAccountLinkCodeListener(Action<string> onGetLinkCodeSuccess, Action<int, string> onGetLinkCodeFail,
            Action<string, long> onAuthenticateLinkCodeSuccess, Action<int, string> onAuthenticateLinkCodeFail);
        void GetAccountLinkCode();
        void AuthenticateAccountLinkCode(AuthenticationProvider provider, string providerKey, string accountLinkCode);
    }
}
