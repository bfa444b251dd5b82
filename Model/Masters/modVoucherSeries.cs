/*
 * Serializable record of a voucher series: code, description, tag, month and month name, type, an
 * optional date, the NLASTSERIESNO counter, and branch and bank details.
 */
using System;

namespace Model.Masters
{
    [Serializable]
    public class modVoucherSeries
    {
        public string CSERIESCODE { get; set; }
        public string CSERIESDESCRIPTION { get; set; }
        public string CSERIESTAG { get; set; }
        public string CSERIESMONTH { get; set; }
        public string CSERIESMONTHNAME { get; set; }
        public string CSERIESTYPE { get; set; }
        /// <summary>
        /// Nullable, so a series may have no date, while NLASTSERIESNO and NCORRELATE start at 0.
        /// </summary>
        public DateTime? DSERIESDATE { get; set; }
        public int NLASTSERIESNO { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CBANKCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public int NCORRELATE { get; set; }
    }
}
