using UnityEngine;

namespace ALLATRO.Sdk.Utils
{
    /// <summary>
    /// The SDK's log, written to the engine's log.
    /// </summary>
    public class G2Logger
    {
        public static void Log(string message)
        {
            Debug.Log(message);
        }
    }
}
