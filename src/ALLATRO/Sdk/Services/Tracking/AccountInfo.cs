/*
 * Keeps the tracking account name and id in memory and in PlayerPrefs. The constructor starts from
 * the device name and id 0, then lays any cached values over them.
 */
using ALLATRO.Sdk.Utils;
using System;
using UnityEngine;

namespace ALLATRO.Sdk.Services.Tracking
{
    /// <summary>
    /// Cache account info to playerPrefs
    /// </summary>
    public class AccountInfo
    {
        public AccountInfo()
        {
            accountName = SystemInfo.deviceName; // default accountname = device name
            accountId = 0;
            LoadAccount();
        }

        public string accountName { get; private set; }
        public long accountId { get; private set; }

        public void LoadAccount()
        {
            try
            {
                accountName = PlayerPrefs.GetString(Constants.CACHE_ACCOUNT_NAME_KEY, accountName);
                // The id is stored as text. If parsing it throws, the exception is logged, the
                // cached name is already applied and the id keeps its previous value.
                accountId = long.Parse(PlayerPrefs.GetString(Constants.CACHE_ACCOUNT_ID_KEY, "0"));
            }
            catch (Exception e)
            {
                G2Logger.Log(e.ToString());
            }
        }

        public void SaveAccount(string accountName, long accountId)
        {
            this.accountName = accountName;
            this.accountId = accountId;
            PlayerPrefs.SetString(Constants.CACHE_ACCOUNT_NAME_KEY, accountName);
            PlayerPrefs.SetString(Constants.CACHE_ACCOUNT_ID_KEY, accountId.ToString());
            // Flushes PlayerPrefs to disk so the values survive an abrupt exit.
            PlayerPrefs.Save();
        }
    }
}
