using System;

namespace Jalrovik.Driver.Core.Helpers
{
    /// <summary>
    /// Helper classes dealing with enums
    /// </summary>
    public static class EnumUtil
    {
        // http://social.msdn.microsoft.com/Forums/en-US/csharpgeneral/thread/43faf615-2ffc-411c-a9ec-e3b1e3057aff
        // Never write code for a System that doesn't work because it is "cute" or "clever" it will break and someone will hate you.
        public static T ParseEnum<T>(string value)
        {
            // The parse is case-sensitive. It throws on a null, empty or unknown name.
            return (T)Enum.Parse(typeof(T), value, false);
        }

        /// <summary>
        /// Same parse as ParseEnum, but any failure returns default(T). For an enum that is the
        /// value 0, whether or not a member has that value.
        /// </summary>
        public static T ParseEnumDbg<T>(string value)
        {
            T result = default(T);
            try
            {
                result = (T)Enum.Parse(typeof(T), value, false);
            }
            catch (Exception) { }

            return result;
        }

        /// <summary>
        /// this will return true if argument is of the given Enum type (i.e., Enum.GetUnderlyingType(arg1as2) == typeOfValue2.UnderlyingSystemType)
        /// AND if it is equal to the value given (arg1as2.Equals(value2))
        /// </summary>
        /// <param name="arg1">The object being tested</param>
        /// <param name="value2">Value to test to</param>
        /// <returns>True, if the object is right type and is equal to the given value</returns>
        public static bool Compare<T>(this object arg1, T value2)
        {
            // The runtime types must match exactly. A boxed enum compared with its underlying int
            // gives false. A null arg1 or value2 throws here.
            if (arg1.GetType() != value2.GetType())
                return false;

            return (((T)arg1).Equals(value2));
        }

        /// <summary>
        /// This is potentially tragically dangerous as it will throw an exception is the parameter arg1 cannot be cast to the type T.
        /// This is a useful method to combine two actions: (1) testing an object is the right type and (2) setting the variable
        /// This reduces code duplication in the form (will capture return value 3 ways):
        /// Enum.GetUnderlyingType(arg1).Equals(typeOfValue2.UnderlyingSystemType) && ((ItemLabelFormatting)arg1).Equals(PPReceiveFels.ItemLabelFormattingValue.ItemLabelFormatting_None)
        /// </summary>
        /// <param name="arg1">Input parameter</param>
        /// <returns>arg1 as type T</returns>
        public static T Compare<T>(this object arg1)
        {
            // Will fail if not the right type.  Oh well.
            T returnValue = (T)arg1;
            // The cast throws InvalidCastException when arg1 is not a T. It throws
            // NullReferenceException for a null arg1 when T is a value type.
            return returnValue;
        }
    }
}
