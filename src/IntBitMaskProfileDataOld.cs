/*
 * Extends the int setting with per-bit flags: turnOn and turnOff save a new mask built from data,
 * and isOn reads a single bit, ignoring bit numbers of 32 and above.
 */
using UnityEngine;

public class IntBitMaskProfileDataOld : IntProfileDataOld
{
    #region Constructors
    public IntBitMaskProfileDataOld(string tag, int defaultValue) : base(tag, defaultValue) {}
    #endregion

    #region Methods
    public void turnOn(int bit)
    {
        if (bit < 32)
        {
            // Example: data 5 (binary 101) with bit 1 gives 7; save runs even when the bit was
            // already set.
            save(data | (1 << bit));
        }
    }

    public void turnOff(int bit)
    {
        if (bit < 32)
        {
            save(data & ~(1 << bit));
        }
    }

    public bool isOn(int bit)
    {
        if (bit < 32)
        {
            // Example: data 5 with bit 2 gives (5 >> 2) & 1 = 1, so true.
            if (((data >> bit) & 1) != 0)
                return true;
            else
                return false;
        }
        else
            return false;
    }
    #endregion
}
