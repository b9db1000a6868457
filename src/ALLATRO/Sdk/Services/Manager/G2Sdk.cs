/*
 * Unity component whose Awake passes SdkManager.Init the sandbox or the real client key, chosen by
 * isSandbox, along with the flag itself.
 */
using UnityEngine;

namespace ALLATRO.Sdk.Services.Manager
{
    public class G2Sdk : MonoBehaviour
    {
        public string clientKeySandbox = string.Empty;
        public string clientKeyReal = string.Empty;
        public bool isSandbox = true;

        private void Awake()
    {
        if (isSandbox)
        {
            SdkManager.Init(clientKeySandbox, isSandbox);
        }
        else
        {
            SdkManager.Init(clientKeyReal, isSandbox);
        }
    }
    }
}
