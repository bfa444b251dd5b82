/*
 * Extension methods that read typed values from DbDataReader and DbDataRecord by column name or
 * ordinal, passing each value to ModelConverters. Select streams rows lazily through a projection,
 * and Single projects only the first record. GetColumnNames builds the name arrays that the TryGet
 * methods take as vColumns. The TryGet methods check that a column is present before reading it,
 * and fall back to null, 0 or the default DateTime when it is not. Date getters send string cells
 * to the string converter and every other value, DBNull included, to the object converter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using System.Data.Common;
using Model;

namespace BusinessLogicLayer
{
    /// <summary>
    /// Summary description for ReaderHelper
    /// </summary>
    public static class ReaderHelper
    {
        #region DataReader Extension Method
        private const string ColumnNotFound = "##ColumnNotFound##";
        /// <summary>
        /// Reads DataReder to Get Enum of T
        /// </summary>
        /// <typeparam name="T">Type of Object</typeparam>
        /// <param name="vDbDataRecord">DataReader Object</param>
        /// <param name="projection">Projection Condition</param>
        /// <returns>TypeOf T</returns>
        public static IEnumerable<T> Select<T>(this DbDataReader vDbDataRecord, Func<DbDataReader, T> projection)
        {
            // Rows are read only while the result is enumerated, and each call to Read advances
            // the caller's reader. The reader cannot rewind, so a second enumeration yields only
            // the rows left unread. The projection receives the live reader, so it must copy
            // values out rather than keep the reader.
            while (vDbDataRecord.Read())
                yield return projection(vDbDataRecord);
        }

        /// <summary>
        /// Names are stored in ordinal order, so columns[i] is the name of field i; the array can
        /// be passed as vColumns to the TryGet methods.
        /// </summary>
        public static string[] GetColumnNames(this DbDataReader vDbDataReader)
        {
            string[] columns = new string[vDbDataReader.FieldCount];
            for (int i = 0; i < vDbDataReader.FieldCount; i++)
            {
                columns[i] = vDbDataReader.GetName(i);
            }
            return columns;
        }

        /// <summary>
        /// Same layout as the reader overload, taken from the table's Columns collection in order.
        /// </summary>
        public static string[] GetColumnNames(this DataTable vDataTable)
        {
            string[] columns = new string[vDataTable.Columns.Count];
            for (int i = 0; i < vDataTable.Columns.Count; i++)
            {
                columns[i] = vDataTable.Columns[i].ColumnName;
            }
            return columns;
        }
        public static string[] GetColumnNames(this DbDataRecord vDbDataRecord)
        {
            string[] columns = new string[vDbDataRecord.FieldCount];
            for (int i = 0; i < vDbDataRecord.FieldCount; i++)
            {
                columns[i] = vDbDataRecord.GetName(i);
            }
            return columns;
        }
        /// <summary>
        /// Enumerates the reader as DbDataRecord items and returns the projection of the first one.
        /// Remaining rows are left unread. A reader with no rows gives default(T), for example null
        /// for a reference type or 0 for int.
        /// </summary>
        public static T Single<T>(this DbDataReader reader, Func<DbDataRecord, T> projection)
        {
            T returnValue = default(T);
            foreach (DbDataRecord record in reader)
            {                
                return projection(record);
            }
            return returnValue;
        }
        #endregion
        #region Date Formatting for Extension DbDataRecord
        /// <summary>
        /// The check is on the runtime type of the cell value, not the column's declared type. For
        /// a DBNull cell the type is DBNull, so it takes the non-string branch. That branch fetches
        /// the value through GetOrdinal and GetValue.
        /// </summary>
        public static DateTime GetDateTime(this DbDataRecord vDbDataRecord, string vColumnName)
        {
            if (vDbDataRecord[vColumnName].GetType() == typeof(string))
            {
                return ModelConverters.DateTime(Convert.ToString(vDbDataRecord[vColumnName]));
            }
            else
            {
                return ModelConverters.DateTime(vDbDataRecord.GetValue(vDbDataRecord.GetOrdinal(vColumnName)));
            }
        }

        /// <summary>
        /// Ordinal counterpart of the name-based overload; the non-string branch passes the indexed
        /// value directly.
        /// </summary>
        public static DateTime GetDateTime(this DbDataRecord vDbDataRecord, int vColumnName)
        {
            if (vDbDataRecord[vColumnName].GetType() == typeof(string))
            {
                return ModelConverters.DateTime(Convert.ToString(vDbDataRecord[vColumnName]));
            }
            else
            {
                return ModelConverters.DateTime(vDbDataRecord[vColumnName]);
            }
        }
        /// <summary>
        /// Same type test as GetDateTime, but through the nullable converters, so the result can be
        /// null instead of a default date.
        /// </summary>
        public static DateTime? GetNullableDateTime(this DbDataRecord vDbDataRecord, string vColumnName)
        {
            if (vDbDataRecord[vColumnName].GetType() == typeof(string))
            {
                return ModelConverters.NullableDateTime(Convert.ToString(vDbDataRecord[vColumnName]));
            }
            else
            {
                return ModelConverters.NullableDateTime(vDbDataRecord[vColumnName]);
            }
        }
        public static DateTime? GetNullableDateTime(this DbDataRecord vDbDataRecord, int vColumnName)
        {
            if (vDbDataRecord[vColumnName].GetType() == typeof(string))
            {
                return ModelConverters.NullableDateTime(Convert.ToString(vDbDataRecord[vColumnName]));
            }
            else
            {
                return ModelConverters.NullableDateTime(vDbDataRecord[vColumnName]);
            }
        }
        #endregion

        #region Normal Value Formatting for Extension DbDataRecord
        /// <summary>
        /// The value is converted to its string form first. A DBNull cell becomes an empty string,
        /// and the nullable converter then decides whether that yields null.
        /// </summary>
        public static int? GetNullableInt32(this DbDataRecord vDbDataRecord, int vColumnName)
        {
            return ModelConverters.Nullable.Int32(Convert.ToString(vDbDataRecord[vColumnName]));
        }
        public static int? GetNullableInt32(this DbDataRecord vDbDataRecord, string vColumnName)
        {
            return ModelConverters.Nullable.Int32(Convert.ToString(vDbDataRecord[vColumnName]));
        }
        /// <summary>
        /// Also goes through the string form, like the nullable integer getters.
        /// </summary>
        public static double? GetNullableDouble(this DbDataRecord vDbDataRecord, int vColumnName)
        {
            return ModelConverters.Nullable.Double(Convert.ToString(vDbDataRecord[vColumnName]));
        }
        public static double? GetNullableDouble(this DbDataRecord vDbDataRecord, string vColumnName)
        {
            return ModelConverters.Nullable.Double(Convert.ToString(vDbDataRecord[vColumnName]));
        }

        public static byte[] GetByte(this DbDataRecord vDbDataRecord, string vColumnName)
        {
            return ModelConverters.Byte(vDbDataRecord[vColumnName]);
        }
        public static byte[] GetByte(this DbDataRecord vDbDataRecord, int vColumnName)
        {
            return ModelConverters.Byte(vDbDataRecord[vColumnName]);
        }
        public static string GetString(this DbDataRecord vDbDataRecord, string vColumnName)
        {
            return ModelConverters.String(vDbDataRecord[vColumnName]);
        }

        /// <summary>
        /// When vHasColumn is false the record is not indexed at all and null is returned, which
        /// lets callers skip columns they know are absent.
        /// </summary>
        public static string GetString(this DbDataRecord vDbDataRecord, string vColumnName, Boolean vHasColumn)
        {
            return vHasColumn ? ModelConverters.String(vDbDataRecord[vColumnName]) : null;
        }
        public static string GetString(this DbDataRecord vDbDataRecord, int vColumnName)
        {
            return ModelConverters.String(vDbDataRecord[vColumnName]);
        }
        public static double GetDouble(this DbDataRecord vDbDataRecord, string vColumnName)
        {
            return ModelConverters.Double(vDbDataRecord[vColumnName]);
        }
        public static double GetDouble(this DbDataRecord vDbDataRecord, int vColumnName)
        {
            return ModelConverters.Double(vDbDataRecord[vColumnName]);
        }
        public static Boolean GetBoolean(this DbDataRecord vDbDataRecord, string vColumnName)
        {
            return ModelConverters.Boolean(vDbDataRecord[vColumnName]);
        }
        public static Boolean GetBoolean(this DbDataRecord vDbDataRecord, int vColumnName)
        {
            return ModelConverters.Boolean(vDbDataRecord[vColumnName]);
        }
        public static string GetStringWithoutTrim(this DbDataRecord vDbDataRecord, int vColumnName)
        {
            // Like the name-based overload, this passes the raw object.
            return ModelConverters.StringWithoutTrim(vDbDataRecord[vColumnName]);
        }
        public static string GetStringWithoutTrim(this DbDataRecord vDbDataRecord, string vColumnName)
        {
            return ModelConverters.StringWithoutTrim(vDbDataRecord[vColumnName]);
        }
        /// <summary>
        /// The value goes through ModelConverters.Int16, but the declared return type is Int32.
        /// </summary>
        public static Int32 GetInt16(this DbDataRecord vDbDataRecord, string vColumnName)
        {
            return ModelConverters.Int16(vDbDataRecord[vColumnName]);
        }
        public static Int32 GetInt16(this DbDataRecord vDbDataRecord, int vColumnName)
        {
            return ModelConverters.Int16(vDbDataRecord[vColumnName]);
        }
        public static Int32 GetInt32(this DbDataRecord vDbDataRecord, string vColumnName)
        {
            return ModelConverters.Int32(vDbDataRecord[vColumnName]);
        }
        public static Int32 GetInt32(this DbDataRecord vDbDataRecord, int vColumnName)
        {
            return ModelConverters.Int32(vDbDataRecord[vColumnName]);
        }
        public static Int64 GetInt64(this DbDataRecord vDbDataRecord, string vColumnName)
        {
            return ModelConverters.Int64(vDbDataRecord[vColumnName]);
        }
        public static Int64 GetInt64(this DbDataRecord vDbDataRecord, int vColumnName)
        {
            return ModelConverters.Int64(vDbDataRecord[vColumnName]);
        }
        #endregion

        #region Value Formatting for Extension DbDataRecord with IF Statement
        /// <summary>
        /// Presence is tested with string equality, which is exact and case-sensitive: with
        /// vColumns holding "CCCID", asking for "cccid" returns null without reading the record.
        /// vColumns must be non-null.
        /// </summary>
        public static int? TryGetNullableInt32(this DbDataRecord vDbDataRecord, string vColumnName,string[] vColumns)
        {
            if (Array.Exists(vColumns, element => element == vColumnName))
            {
                return ModelConverters.Nullable.Int32(Convert.ToString(vDbDataRecord[vColumnName]));
            }
            return null;
        }
        /// <summary>
        /// An absent column gives null, the same result the converter may give for an empty cell.
        /// </summary>
        public static string TryGetString(this DbDataRecord vDbDataRecord, string vColumnName, string[] vColumns)
        {
            if (Array.Exists(vColumns, element => element == vColumnName))
            {
                return ModelConverters.String(vDbDataRecord[vColumnName]);
            }
            else //IF Does not have desired Columne return null
            {
                return null;
            }
        }
        /// <summary>
        /// An absent column gives 0, so a missing column and a stored 0 cannot be told apart.
        /// </summary>
        public static int TryGetInt32(this DbDataRecord vDbDataRecord, string vColumnName, string[] vColumns)
        {
            if (Array.Exists(vColumns, element => element == vColumnName))
            {
                return ModelConverters.Int32(vDbDataRecord[vColumnName]);
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Present columns are converted through ModelConverters.DateTime; an absent column gives
        /// the default DateTime.
        /// </summary>
        public static DateTime TryGetDateTime(this DbDataRecord vDbDataRecord, string vColumnName, string[] vColumns)
        {
            if (Array.Exists(vColumns, element => element == vColumnName))
            {
                if (vDbDataRecord.GetType() == typeof(string))
                {
                    return ModelConverters.DateTime(Convert.ToString(vDbDataRecord[vColumnName]));
                }
                else
                {
                    return ModelConverters.DateTime(vDbDataRecord[vColumnName]);
                }
            }
            else
                return new DateTime();
        }
        /// <summary>
        /// An absent column gives 0, as in TryGetInt32.
        /// </summary>
        public static double TryGetDouble(this DbDataRecord vDbDataRecord, string vColumnName, string[] vColumns)
        {
            if (Array.Exists(vColumns, element => element == vColumnName))
            {
                return ModelConverters.Double(vDbDataRecord[vColumnName]);
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Found columns go through the nullable DateTime converter, so a present but empty
        /// value produces null here.
        /// </summary>
        public static DateTime? TryGetNullableDateTime(this DbDataRecord vDbDataRecord, string vColumnName, string[] vColumns)
        {
            // An absent column also gives null, so callers cannot tell an absent column from an
            // empty one.
            if (Array.Exists(vColumns, element => element == vColumnName))
            {
                if (vDbDataRecord.GetType() == typeof(string))
                {
                    return ModelConverters.NullableDateTime(Convert.ToString(vDbDataRecord[vColumnName]));
                }
                else
                {
                    return ModelConverters.NullableDateTime(vDbDataRecord[vColumnName]);
                }
            }
            else
                return null;
        }
        #endregion
    }
}
