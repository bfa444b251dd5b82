/*
 * Holds one closing rate row; the rate and the date are strings, so numeric and date parsing
 * happen outside this class.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportClosingRateMaster
    {
        public string Date { get; set; }
        public string ISINCode { get; set; }
        public string CompanyName { get; set; }
        public string ClosingRate { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
    }
}
