using com.dev.util.SecurityHelper;

namespace ALLATRO.Sdk.SecurityHelper
{
    /// <summary>
    /// Int masked in memory with a per-run key, as SecuredIntOld.
    /// </summary>
    public class SecuredInt : SecuredIntOld
    {
        public SecuredInt(int value) : base(value)
        {
        }
    }
}
