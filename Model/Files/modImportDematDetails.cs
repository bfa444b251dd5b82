/*
 * Holds one ISIN ban row; IsBanned is a string, not a bool, so any text passes and callers must
 * compare it as text.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportDematDetails
    {
        public string IsinCode { get; set; }
        public string Operator { get; set; }
        public string ModifiedDate { get; set; }
        public string IsBanned { get; set; }
        public string Remarks { get; set; }
        public string Result { get; set; }
    }
}
