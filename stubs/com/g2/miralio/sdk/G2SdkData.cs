// Stand-in for the tracking SDK's Android plugin class com.g2.miralio.sdk.G2SdkData (Java), read
// through AndroidJavaClass: it holds the install referrer that the store handed to the app. No store
// hands one here, so it is empty unless the host or a test sets it.
namespace com.g2.miralio.sdk
{
    public static class G2SdkData
    {
        public static string referrer = string.Empty;
    }
}
