/*
 * Holds one corporate response row as strings, including Maker and Checker names and a Flag and
 * Status whose allowed values nothing here restricts.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modImportBoresponseCorporate
    {
        public string ClientID { get; set; }
        public string DPRefNo { get; set; }
        public string Branch { get; set; }
        public string ClientName { get; set; }
        public string Flag { get; set; }
        public string Status { get; set; }
        public string Maker { get; set; }
        public string Checker { get; set; }
        public string Reason { get; set; }
        public string Result { get; set; }
    }
}
