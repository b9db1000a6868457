/*
 * Reinterprets raw bits between float and int and between double and long, with no numeric
 * rounding. Each pair is the other's inverse, e.g. FloatToInt(1f) gives 1065353216 and IntToFloat
 * turns it back into 1f. Both directions use the same byte order, so round trips hold.
 */
using System;

namespace ALLATRO.Sdk.SecurityHelper
{
    public class TypeConverter
    {
        public static int FloatToInt(float value)
        {
            return BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        }

        public static float IntToFloat(int value)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(value), 0);
        }

        public static long DoubleToLong(double value)
        {
            return BitConverter.ToInt64(BitConverter.GetBytes(value), 0);
        }

        public static double LongToDouble(long value)
        {
            return BitConverter.ToDouble(BitConverter.GetBytes(value), 0);
        }
    }
}
