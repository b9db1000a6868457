namespace com.dev.util.SecurityHelper
{
    using UnityEngine;

    #region Double
    /// <summary>
    /// Secured double to prevent cheating the value by modifying the memory
    /// </summary>
    public class SecuredDoubleOld
    {

        #region Constructors
        /// <summary>
        /// Masks the value through the Value setter.
        /// </summary>
        public SecuredDoubleOld(double value)
        {
            Value = value;
        }

        /// <summary>
        /// internalValue stays 0, so Value reads back as LongToDouble(XOR_KEY), not 0.
        /// </summary>
        public SecuredDoubleOld() { }
        #endregion

        #region Cast Operator
        public static implicit operator double(SecuredDoubleOld c)
        {
            return c.Value;
        }

        public static implicit operator string(SecuredDoubleOld c)
        {
            return c.Value.ToString();
        }
        #endregion

        #region Methods
        public override string ToString()
        {
            return Value.ToString();
        }
        #endregion

        #region Value
        /// <summary>
        /// One key per type, picked once per run when the class is first used. Random.Range
        /// excludes the upper bound, and the int result is sign-extended into the long.
        /// </summary>
        private static long XOR_KEY = Random.Range(-1000000000, 1000000000);     // store the key
        private long internalValue;     // hide the value as long

        /// <summary>
        /// Double_s the value.
        /// </summary>
        /// <value>The value.</value>
        public double Value
        {
            get
            {
                // XOR is its own inverse, so unmasking the raw bits restores the exact double, NaN
                // bits included.
                return TypeConverterOld.LongToDouble(internalValue ^ XOR_KEY); // decrypt and convert to number
            }
            // The double's bits are reinterpreted as a long before masking, so no precision is
            // lost.
            set
                { internalValue = TypeConverterOld.DoubleToLong(value) ^ XOR_KEY; } // convert to long and encrypt
        }
        #endregion

    }
    #endregion

    #region Float

    /// <summary>
    /// Secured float to prevent cheating the value by modifying the memory
    /// </summary>
    public class SecuredFloatOld
    {
        #region Constructors
        /// <summary>
        /// Masks the value through the Value setter.
        /// </summary>
        public SecuredFloatOld(float value)
        {
            Value = value;
        }

        /// <summary>
        /// internalValue stays 0, so Value reads back as IntToFloat(XOR_KEY), not 0.
        /// </summary>
        public SecuredFloatOld() { }
        #endregion

        #region Cast Operator
        public static implicit operator float(SecuredFloatOld c)
        {
            return c.Value;
        }

        public static implicit operator string(SecuredFloatOld c)
        {
            return c.Value.ToString();
        }
        #endregion

        #region Methods
        public override string ToString()
        {
            return Value.ToString();
        }
        #endregion

        #region Value
        /// <summary>
        /// Each type has its own key, shared by every instance of that type and new each run.
        /// </summary>
        private static int XOR_KEY = Random.Range(-1000000000, 1000000000);     // store the key
        private int internalValue;     // hide the value as int

        /// <summary>
        /// Float_s the value.
        /// </summary>
        /// <value>The value.</value>
        public float Value
        {
            get
            {
                // Example: 1.0f has bits 1065353216; XOR with the key and then again gives those
                // bits back, and so 1.0f.
                return TypeConverterOld.IntToFloat(internalValue ^ XOR_KEY); // decrypt and convert to number
            }
            set
                { internalValue = TypeConverterOld.FloatToInt(value) ^ XOR_KEY; } // convert to int and encrypt
        }
        #endregion

    }
    #endregion

    #region Int

    /// <summary>
    /// Secured int to prevent cheating the value by modifying the memory
    /// </summary>
    public class SecuredIntOld
    {
        #region Constructors
        /// <summary>
        /// Masks the value through the Value setter.
        /// </summary>
        public SecuredIntOld(int value)
        {
            Value = value;
        }

        /// <summary>
        /// internalValue stays 0, so Value reads back as XOR_KEY itself, not 0.
        /// </summary>
        public SecuredIntOld() { }
        #endregion

        #region Cast Operator
        public static implicit operator int(SecuredIntOld c)
        {
            return c.Value;
        }

        public static implicit operator string(SecuredIntOld c)
        {
            return c.Value.ToString();
        }
        #endregion

        #region Methods
        public override string ToString()
        {
            return Value.ToString();
        }
        #endregion

        #region Value

        /// <summary>
        /// Key range is -1000000000 up to 999999999.
        /// </summary>
        private static int XOR_KEY = Random.Range(-1000000000, 1000000000);     // store the key
        private int internalValue;     // hide the value as int

        /// <summary>
        /// Int_s the value.
        /// </summary>
        /// <value>The value.</value>
        public int Value
        {
            // Example: key 5 with stored 9 gives 9 ^ 5 = 12.
            get
                { return internalValue ^ XOR_KEY; }     // decrypt
            set
                { internalValue = value ^ XOR_KEY; }    // encrypt
        }
        #endregion

    }
    #endregion

    #region Long

    /// <summary>
    /// Secured long to prevent cheating the value by modifying the memory
    /// </summary>
    public class SecuredLongOld
    {
        #region Constructors
        /// <summary>
        /// Masks the value through the Value setter.
        /// </summary>
        public SecuredLongOld(long value)
        {
            Value = value;
        }

        /// <summary>
        /// internalValue stays 0, so Value reads back as XOR_KEY, not 0.
        /// </summary>
        public SecuredLongOld() { }
        #endregion

        #region Cast Operator
        public static implicit operator long(SecuredLongOld c)
        {
            return c.Value;
        }

        public static implicit operator string(SecuredLongOld c)
        {
            return c.Value.ToString();
        }
        #endregion

        #region Methods
        public override string ToString()
        {
            return Value.ToString();
        }
        #endregion

        #region Value
        /// <summary>
        /// The int key is sign-extended, so the high 32 bits of the mask are either all zero or all
        /// one.
        /// </summary>
        private static long XOR_KEY = Random.Range(-1000000000, 1000000000);     // store the key
        private long internalValue;     // hide the value as long

        /// <summary>
        /// Long_s the value.
        /// </summary>
        /// <value>The value.</value>
        public long Value
        {
            get
            {
                return internalValue ^ XOR_KEY; // decrypt
            }
            set
            {
                internalValue = value ^ XOR_KEY; // encrypt
            }
        }
        #endregion

    }
    #endregion

    /// <summary>
    /// Provided type converter to convert value from a type to a another same size type without info loss
    /// </summary>
    public class TypeConverterOld
    {
        #region Constructors
        public TypeConverterOld() { }
        #endregion

        #region Converters
        public static int FloatToInt(float value)
        {
            // Example: 1.0f becomes 1065353216.
            return System.BitConverter.ToInt32(System.BitConverter.GetBytes(value), 0);
        }

        public static float IntToFloat(int value)
        {
            return System.BitConverter.ToSingle(System.BitConverter.GetBytes(value), 0);
        }

        public static long DoubleToLong(double value)
        {
            // Example: 1.0 becomes 4607182418800017408.
            return System.BitConverter.ToInt64(System.BitConverter.GetBytes(value), 0);
        }

        public static double LongToDouble(long value)
        {
            return System.BitConverter.ToDouble(System.BitConverter.GetBytes(value), 0);
        }
        #endregion
    }
}
