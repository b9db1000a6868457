using com.dev.util.SecurityHelper;

namespace ALLATRO.Sdk.SecurityHelper
{
    /// <summary>
    /// Long masked in memory with a per-run key, as SecuredLongOld.
    /// </summary>
    public class SecuredLong : SecuredLongOld
    {
        public SecuredLong(long value) : base(value)
        {
        }
    }
}
