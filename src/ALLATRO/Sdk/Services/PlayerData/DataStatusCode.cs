namespace ALLATRO.Sdk.Services.PlayerData
{
    using StatusCode = System.Int32;

    /// <summary>
    /// Player data status codes. 400 and 408 mirror HTTP codes, and the 4xxx values are
    /// data-specific.
    /// </summary>
    public class DataStatusCode
    {
        public const StatusCode SUCCESS = 0;          /* Success */
        public const StatusCode NOT_INITIALIZED = 1;  /* Not initialized */
        public const StatusCode INVALID_PARAMS = 400;   /* Bad Request: Error from server/client */
        public const StatusCode NETWORK_ERROR = 408;    /* Request Time-out: Network connection problems */
        public const StatusCode DATA_NOT_FOUND = 4001; /* Data not found */
        public const StatusCode DATA_INVALID = 4002; /* Data is invalid */
        public const StatusCode DATA_CONFLICT = 4003; /* Data conflict */
        public const StatusCode DATA_SAVE_FAILED = 4004; /* Data save failed */
    }
}
