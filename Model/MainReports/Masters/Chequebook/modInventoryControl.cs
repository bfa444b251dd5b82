/*
 * Declares a serializable row describing a stocked slip book by type, number, slip range, slip
 * count, format and prefix, with no logic.
 */
using System;

namespace Model.MainReports.Masters.Chequebook
{
    /// <summary>
    /// One slip book of the stock.
    /// </summary>
    [Serializable]
    public class modInventoryControl
    {
        public string CBOOKTYPE { get; set; }
        public long NBOOKNUMBER { get; set; }
        public long NSTARTSLIPNO { get; set; }
        public long NENDSLIPNO { get; set; }
        public int NNOOFSLIPS { get; set; }
        public string CDISFORMAT { get; set; }
        public string CSERIALNOPFX { get; set; }
    }
}
