/*
 * Holds the current access token, expiry time and user id in memory and mirrors them to
 * PlayerPrefs. The constructor loads the saved values. SaveToCache replaces them from a server
 * TokenResponse and writes them back. IsTokenValid is the check the authentication helpers run
 * before reusing or sending the token.
 */
using ALLATRO.Sdk.Utils;
using System;
using UnityEngine;

namespace ALLATRO.Sdk.Services.Authentication
{
    public class TokenController
    {
        public TokenController()
        {
            LoadFromCache();
        }

        public string accessToken { get; private set; }
        public DateTime expireTime { get; private set; }
        public long userId { get; private set; }

        private void LoadFromCache()
        {
            accessToken = PlayerPrefs.GetString("ALLATRO.Sdk.Services.Authentication_access_token", string.Empty);
            DateTime expireTime;
            // A missing or unparseable expiry falls back to one day in the past, so the loaded
            // token counts as expired.
            if (DateTime.TryParse(PlayerPrefs.GetString("ALLATRO.Sdk.Services.Authentication_expire_time", string.Empty), out expireTime))
                this.expireTime = expireTime;
            else
                this.expireTime = DateTime.Now.AddDays(-1);
            long userId;
            // A missing or unparseable id becomes 0, which IsTokenValid treats as having no user.
            if (long.TryParse(PlayerPrefs.GetString("ALLATRO.Sdk.Services.Authentication_user_id", "0"), out userId))
                this.userId = userId;
            else
                this.userId = 0;
            G2Logger.Log("[Cached] Access Token: " + (string.IsNullOrEmpty(accessToken) ? "<none>" : "<hidden>"));
            G2Logger.Log("[Cached] Expire Time: " + this.expireTime);
            G2Logger.Log("[Cached] User Id: " + this.userId);
        }

        public void SaveToCache(TokenResponse tokenResponse)
        {
            if (tokenResponse.accessToken != null)
                accessToken = tokenResponse.accessToken;
            else
                accessToken = string.Empty;
            try
            {
                // The server sends a lifetime in seconds, which becomes a local clock time; for
                // example, 3600 gives one hour from now. If the addition throws, the catch marks
                // the token as already expired.
                expireTime = DateTime.Now.AddSeconds(tokenResponse.expireTime);
            }
            catch
            {
                expireTime = DateTime.Now.AddDays(-1);
            }
            if (tokenResponse.userId > 0)
                userId = tokenResponse.userId;
            else
                userId = 0;
            G2Logger.Log("[Server] Access Token: " + (string.IsNullOrEmpty(accessToken) ? "<none>" : "<hidden>"));
            G2Logger.Log("[Server] Expire Time: " + expireTime);
            G2Logger.Log("[Server] User Id: " + userId);
            PlayerPrefs.SetString("ALLATRO.Sdk.Services.Authentication_access_token", accessToken);
            // Written with DateTime.ToString and read back with DateTime.TryParse, both in the
            // current culture.
            PlayerPrefs.SetString("ALLATRO.Sdk.Services.Authentication_expire_time", expireTime.ToString());
            PlayerPrefs.SetString("ALLATRO.Sdk.Services.Authentication_user_id", userId.ToString());
            PlayerPrefs.Save();
        }

        public bool IsTokenValid()
        {
            // All three conditions must hold, so an unexpired token with user id 0 is still
            // invalid.
            if (!string.IsNullOrEmpty(accessToken) && expireTime > DateTime.Now && userId > 0)
                return true;
            return false;
        }
    }
}
