using com.dev.util.SecurityHelper;

namespace ALLATRO.Sdk.SecurityHelper
{
    /// <summary>
    /// Float masked in memory through its bits with a per-run key, as SecuredFloatOld.
    /// </summary>
    public class SecuredFloat : SecuredFloatOld
    {
        public SecuredFloat(float value) : base(value)
        {
        }
    }
}
