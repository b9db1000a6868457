/*
 * Zero marks success; PlayerDataManager hands it to the load and save listeners.
 */
namespace ALLATRO.Sdk.Services.Manager
{
    public class SdkReturnCode
    {
        public const int SUCCESS = 0;
    }
}
