/*
 * Turns loosely typed column values into typed model values, checking for missing input before any
 * Convert call so null or DBNull never throws. String and the numeric readers share IsEmpty, while
 * StringWithoutTrim and Byte test only null and DBNull. Date reading goes through
 * NullableDateTime, and DateTime falls back to DateTime.MinValue when that gives null.
 */
using System;
using System.Globalization;

namespace Model
{
    /// <summary>
    /// Column value converters for data readers: null, DBNull and blank text give the type's empty
    /// value; dates are read day first (dd/MM/yyyy).
    /// </summary>
    public static class ModelConverters
    {
        private static bool IsEmpty(object vValue)
        {
            // Every value is formatted and trimmed first, so all-space text counts as empty, while
            // a number such as 5 becomes "5" and does not.
            return vValue == null || vValue == DBNull.Value || Convert.ToString(vValue).Trim() == string.Empty;
        }

        public static string String(object vValue) { return IsEmpty(vValue) ? string.Empty : Convert.ToString(vValue).Trim(); }
        public static string StringWithoutTrim(object vValue) { return vValue == null || vValue == DBNull.Value ? string.Empty : Convert.ToString(vValue); }
        /// <summary>
        /// Returns int but converts through Int16, so text such as "40000" beyond -32768 to 32767
        /// throws OverflowException instead of widening.
        /// </summary>
        public static int Int16(object vValue) { return IsEmpty(vValue) ? 0 : Convert.ToInt16(vValue); }
        /// <summary>
        /// Only empty input is absorbed; non-numeric text such as "abc" still throws
        /// FormatException.
        /// </summary>
        public static int Int32(object vValue) { return IsEmpty(vValue) ? 0 : Convert.ToInt32(vValue); }
        public static long Int64(object vValue) { return IsEmpty(vValue) ? 0 : Convert.ToInt64(vValue); }
        public static double Double(object vValue) { return IsEmpty(vValue) ? 0 : Convert.ToDouble(vValue); }
        /// <summary>
        /// A non-null value that is not a byte array throws InvalidCastException on the cast.
        /// </summary>
        public static byte[] Byte(object vValue) { return vValue == null || vValue == DBNull.Value ? null : (byte[])vValue; }

        /// <summary>
        /// As bllBase.Boolean: anything but "Y" and DBNull is true.
        /// </summary>
        public static bool Boolean(object vValue) { return Convert.ToString(vValue) != "Y" && vValue != DBNull.Value; }

        public static DateTime DateTime(object vValue)
        {
            return NullableDateTime(vValue) ?? new DateTime();
        }

        public static DateTime? NullableDateTime(object vValue)
        {
            if (IsEmpty(vValue)) return null;
            // A DateTime passes through unchanged; only other types are parsed as text.
            if (vValue is DateTime) return (DateTime)vValue;
            DateTime vDate;
            // The en-IN format puts the day first, so 03/04/yyyy reads as day 3 of month 4; text
            // that fails to parse gives null instead of throwing.
            if (System.DateTime.TryParse(Convert.ToString(vValue), new CultureInfo("en-IN").DateTimeFormat, DateTimeStyles.AssumeLocal, out vDate))
                return vDate;
            return null;
        }

        public static class Nullable
        {
            /// <summary>
            /// These take strings and return null rather than throwing when TryParse fails, on null
            /// or blank too; they parse with the current culture, unlike NullableDateTime's fixed
            /// en-IN.
            /// </summary>
            public static int? Int32(string vValue) { int i; return int.TryParse(vValue, out i) ? (int?)i : null; }
            public static double? Double(string vValue) { double d; return double.TryParse(vValue, out d) ? (double?)d : null; }
        }
    }
}
