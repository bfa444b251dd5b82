using System;
using System.Collections.Generic;

namespace Model.Transactions
{
    /// <summary>
    /// One courier dispatch line with its proof-of-delivery status.
    /// </summary>
    [Serializable]
    public class modCourierDetails
    {
        public string cCourierCode { get; set; }
        public DateTime dEntryDate { get; set; }
        public int nLotNo { get; set; }
        public string cType { get; set; }
        public string cTypeID { get; set; }
        public int cDocType { get; set; }
        public string cSearchKey { get; set; }
        public string cRemark { get; set; }
        public string cPODCode { get; set; }
        public string cDummyPODCode { get; set; }
        public DateTime? dPODDate { get; set; }
        public string cStatus { get; set; }
        public DateTime? dStatusDate { get; set; }
        public string cStatusRemark { get; set; }
        public string cDocumentDesc { get; set; }
        public string cPODStatusDesc { get; set; }
        public string Cdocumenttype { get; set; }
    }

    /// <summary>
    /// Finds a lot (courier, entry date, lot no., type, type id) and saves its lines.
    /// </summary>
    [Serializable]
    public class modCourierDetailsParam
    {
        public string cCourierCode { get; set; }
        public DateTime? dEntryDate { get; set; }
        public int nLotNo { get; set; }
        public string cType { get; set; }
        public string cTypeID { get; set; }
        public string cDocumentType { get; set; }
        public List<modCourierDetails> CourierDetails { get; set; }
    }

    /// <summary>
    /// Courier report criteria: entry date range, optional courier and type.
    /// </summary>
    [Serializable]
    public class modCourierReportDetails
    {
        public DateTime dFromDate { get; set; }
        public DateTime dToDate { get; set; }
        public string cCourierCode { get; set; }
        public string cType { get; set; }
    }
}
