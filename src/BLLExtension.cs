/*
 * Extension methods that read typed values from DataRow columns, mostly by handing the raw cell to
 * bllBase converters. Date columns may hold either strings or date values, so the date readers
 * check the column's DataType first. Strings are parsed with a dd/MM/yyyy short-date pattern, and
 * failed or empty input gives the default DateTime or null. The nullable numeric readers turn a
 * converted zero into null, so a stored 0 and a missing value read the same way. getTable tells
 * whether a table exists and has rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model;

namespace BusinessLogicLayer
{
    public static class BLLExtension
    {
        /// <summary>
        /// Returns false for a null table or one with zero rows, and true otherwise, so callers can
        /// test both cases in one call before indexing Rows.
        /// </summary>
        public static bool getTable(this DataTable dt)
        {
            if (dt == null)
                return false;
            else if (dt.Rows.Count == 0)
                return false;
            else
                return true;
        }
        #region Normal Frm DataRow
        public static string GetString(this DataRow dr, string ColumnName) { return bllBase.String(dr[ColumnName]); }
        public static string GetStringWithoutTrim(this DataRow dr, string ColumnName) { return bllBase.StringWithoutTrim(dr[ColumnName]); }
        public static int GetInt32(this DataRow dr, string ColumnName) { return bllBase.Int32(dr[ColumnName]); }
        public static long GetInt64(this DataRow dr, string ColumnName) { return bllBase.Int64(dr[ColumnName]); }
        /// <summary>
        /// A converted value of 0 becomes null, so a column holding 0 and one bllBase.Int64 turns
        /// into 0 both read as null.
        /// </summary>
        public static long? GetNullableInt64(this DataRow dr, string ColumnName) { Int64 I = bllBase.Int64(dr[ColumnName]); return I == 0 ? null : (long?)I; }
        public static byte[] GetByte(this DataRow dr, string ColumnName) { return bllBase.Byte(dr[ColumnName]); }
        public static double GetDouble(this DataRow dr, string ColumnName) { return bllBase.Double(dr[ColumnName]); }
        public static decimal GetDecimal(this DataRow dr, string ColumnName) { return bllBase.Decimal(dr[ColumnName]); }
        /// <summary>
        /// DecimalPoint is passed on to bllBase.DoubleNullable. A result of exactly 0 is then
        /// mapped to null, as in the integer variants.
        /// </summary>
        public static double? GetNullableDouble(this DataRow dr, string ColumnName,int DecimalPoint=2) { double D = bllBase.DoubleNullable(dr[ColumnName],DecimalPoint); return D == 0 ? null : (double?)D; }
        public static int? GetNullableInt32(this DataRow dr, string ColumnName) { Int32 I = bllBase.Int32(dr[ColumnName]); return I == 0 ? null : (int?)I; }
        public static string GetIndianDate(this DataRow dr, string ColumnName) { return bllBase.IndianDate(dr[ColumnName]); }
        public static bool GetBoolean(this DataRow dr, string ColumnName) { return bllBase.Boolean(dr[ColumnName]); }
      
        /// <summary>
        /// The column must exist in dr.Table, because dc is dereferenced without a null check;
        /// TryGetDateTime is the variant that checks. For non-string columns only day, month and
        /// year are formatted and handed to bllBase.DateTime, so the time of day is not passed on.
        /// DBNull gives the default DateTime.
        /// </summary>
        public static DateTime GetDateTime(this DataRow dr, string ColumnName)
        {
            DataColumn dc = dr.Table.Columns[ColumnName];
            if (dc.DataType == typeof(string))
            {
                return DateTime(Convert.ToString(dr[ColumnName]));
            }
            else
            {
                if (!DBNull.Value.Equals(dr[ColumnName]))
                {
                    return bllBase.DateTime(string.Format("{0:dd/MM/yyyy}", Convert.ToDateTime(dr[ColumnName])));
                }
                else                
                    return new DateTime();                
            }
        }

        /// <summary>
        /// Same branching as GetDateTime, but a non-string value is converted directly, so its time
        /// of day is kept.
        /// </summary>
        public static DateTime GetCompleteDateTime(this DataRow dr, string ColumnName)
        {
            DataColumn dc = dr.Table.Columns[ColumnName];
            if (dc.DataType == typeof(string))
            {
                return DateTime(Convert.ToString(dr[ColumnName]));
            }
            else
            {
                if (!DBNull.Value.Equals(dr[ColumnName]))
                {
                    return Convert.ToDateTime(dr[ColumnName]);
                }
                else
                    return new DateTime();
            }
        }

        /// <summary>
        /// Parses with dd/MM/yyyy, so the day comes first. An empty string and any exception thrown
        /// during parsing both give the default DateTime instead of failing.
        /// </summary>
        public static DateTime DateTime(string vDateString)
        {
            try
            {
                System.Globalization.DateTimeFormatInfo dateFormat = new System.Globalization.DateTimeFormatInfo();
                dateFormat.ShortDatePattern = "dd/MM/yyyy";
                if (vDateString == "")
                    return new DateTime();
                return Convert.ToDateTime(vDateString, dateFormat);
            }
            catch (Exception)
            {
                return new DateTime();
            }
        }
        public static DateTime? GetNullableDateTime(this DataRow dr, string ColumnName)
        {
            DataColumn dc = dr.Table.Columns[ColumnName];
            if (dc.DataType == typeof(string))
                return NullableDateTime(Convert.ToString(dr[ColumnName]));
            else
            {
                // When the cell's string form is empty (as for DBNull), the raw cell is passed to
                // bllBase.DateTime. Otherwise the date is formatted as dd/MM/yyyy first. A result
                // equal to default(DateTime) is then reported as null.
                DateTime? R = bllBase.DateTime((Convert.ToString(dr[ColumnName]) == string.Empty ? dr[ColumnName] : string.Format("{0:dd/MM/yyyy}", Convert.ToDateTime(dr[ColumnName]))));
                return R.HasValue && R.GetValueOrDefault() == default(DateTime) ? null : R;
            }
        }
        /// <summary>
        /// Like DateTime(string), but null or empty input and parse failures give null rather than
        /// the default DateTime.
        /// </summary>
        public static DateTime? NullableDateTime(string vDateString)
        {
            try
            {
                System.Globalization.DateTimeFormatInfo dateFormat = new System.Globalization.DateTimeFormatInfo();
                dateFormat.ShortDatePattern = "dd/MM/yyyy";
                if (string.IsNullOrEmpty(vDateString))
                    return null;
                return Convert.ToDateTime(vDateString, dateFormat);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the default DateTime when the table has no such column, instead of failing
        /// inside GetDateTime.
        /// </summary>
        public static DateTime TryGetDateTime(this DataRow dr, string ColumnName)
        {
            DataColumn dc = dr.Table.Columns[ColumnName];
            if (dc == null) return new DateTime();
            return GetDateTime(dr, ColumnName);
        }
        #endregion
    }
}
