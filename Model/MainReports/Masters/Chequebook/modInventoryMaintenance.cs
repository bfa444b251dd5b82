using System;

namespace Model.MainReports.Masters.Chequebook
{
    /// <summary>
    /// The stock register of the period (FromDate to ToDate); the zoom lists the books that moved
    /// in it.
    /// </summary>
    [Serializable]
    public class InventoryMaintenanceParam : ReportBase
    {
    }

    /// <summary>
    /// Books in stock at the start of a day (NOPENING), received (NTIN), gone out (NTOUT) and left
    /// (NBALANCE).
    /// </summary>
    [Serializable]
    public class modInventoryMaintenance
    {
        public int NINDEX { get; set; }
        public DateTime DINWARDDATE { get; set; }
        public long NTIN { get; set; }
        public long NTOUT { get; set; }
        public long NBALANCE { get; set; }
        public long NOPENING { get; set; }
    }

    [Serializable]
    public class modInventoryMaintenanceZoom
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public long NBOOKNUMBER { get; set; }
        public long NSTARTCHEQUENO { get; set; }
        public long NENDCHEQNO { get; set; }
        public long NTOTALCHEQUES { get; set; }
        public string CSLIPBOOKTAG { get; set; }
        public string CALLOTED { get; set; }
        public string CSERIALNOPFX { get; set; }
        public string CDISFORMAT { get; set; }
    }
}
