/*
 * Holds one ISIN master row: the code, short and company names, company code and security type,
 * with Reason and Result, all as strings.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportISINMaster
    {
        public string ISINCode { get; set; }
        public string ShortName { get; set; }
        public string CompanyCode { get; set; }
        public string CompanyName { get; set; }
        public string SecurityType { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
    }
}
