/*
 * Extension that turns a DBNull column value into null and casts any other value to a byte array.
 */
using System;
using DataAccessLayer;

namespace BusinessLogicLayer
{
    public static class LDMethodFactory
    {
        public static byte[] IsDBNullByte(this object ColumnValue)
        {
            return (ColumnValue == DBNull.Value) ? null : (byte[])ColumnValue;
        }
    }
}
