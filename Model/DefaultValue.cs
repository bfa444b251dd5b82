using System;

namespace Model
{
    /// <summary>
    /// Values shown where a result has no such column.
    /// </summary>
    public static class DefaultValue
    {
        public static readonly DateTime Date = DateTime.MinValue;
    }
}
