/*
 * Request and row for the GST tax payable report: a date range goes in. Each row that comes back
 * carries an invoice number, taxable and non-taxable amounts, the bill value, and a percent and a
 * value for each of CGST, SGST, UGST and IGST.
 */
using System;

namespace Model.MainReports
{
    /// <summary>
    /// Bills whose period lies within DFROMDATE to DTODATE.
    /// </summary>
    [Serializable]
    public class modGSTTaxPayableParam
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
    }

    /// <summary>
    /// All amounts, rates and dates on the row are nullable, so a column with no value stays null
    /// rather than 0.
    /// </summary>
    [Serializable]
    public class modGSTTaxPayable
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CGSTNUMBER { get; set; }
        public string CCLBRSERVICESTATE { get; set; }
        /// <summary>
        /// The invoice number is held as text.
        /// </summary>
        public string NGSTINVOICENUMBER { get; set; }
        public string CCLIENTGSTNUMBER { get; set; }
        public DateTime? DSTARTTRANSACTIONDATE { get; set; }
        public DateTime? DENDTRANSACTIONDATE { get; set; }
        public double? NTAXABLEAMT { get; set; }
        public double? NNONTAXABLEAMT { get; set; }
        public double? NBILLVALUE { get; set; }
        public double? NCGSTPERCENT { get; set; }
        public double? NSGSTPERCENT { get; set; }
        public double? NUGSTPERCENT { get; set; }
        public double? NIGSTPERCENT { get; set; }
        public double? NCGSTVALUE { get; set; }
        public double? NSGSTVALUE { get; set; }
        public double? NIGSTVALUE { get; set; }
        public double? NUGSTVALUE { get; set; }
        /// <summary>
        /// CCORPERSERVICESTATE is a second service state string alongside CCLBRSERVICESTATE. This
        /// class does not relate the two.
        /// </summary>
        public string CCORPERSERVICESTATE { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CITPANNUMBER { get; set; }
    }
}
