/*
 * Parses a string into a TEnum, and logs and returns default(TEnum) instead of throwing when the
 * text names no value.
 */
using System;
using GalsaNia.Core.Utils;

namespace GalsaNia.Core.Util
{
    public static class EnumConverter<TEnum>
    {
        public static TEnum Convert(string aString, bool ignoreCase = false)
        {
            try
            {
                var value = (TEnum) Enum.Parse(typeof(TEnum), aString, ignoreCase);
                // Accepts defined values and combined values whose ToString lists names with
                // commas. An undefined number such as "99" parses but falls through to the log.
                if (Enum.IsDefined(typeof(TEnum), value) | value.ToString().Contains(","))
                    return value;
                
                Logger.Log("[Error:r]" + aString + " is not an underlying value of the " + typeof(TEnum) + " enumeration.");
            }
            catch (ArgumentException)
            {
                Logger.Log("[Error:r]" + aString + " is not a member of the " + typeof(TEnum) + " enumeration.");
            }
            return default(TEnum);
        }
    }
}
