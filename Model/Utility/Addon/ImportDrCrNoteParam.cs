using System;
using Model.MainReports;

namespace Model.Utility.Addon
{
    /// <summary>
    /// A debit/credit note or bulk JV import: the file (CFILENAME, in the user's output folder)
    /// posted as journal vouchers of series CSERIESCODE; CACCOUNTCODE is the contra account of the
    /// notes, BranchCode their branch; the bulk import writes ReportFileName.ldA. The bulk delete
    /// takes the series' vouchers dated FromDate to ToDate.
    /// </summary>
    [Serializable]
    public class ImportDrCrNoteParam : ReportBase
    {
        public string CFILENAME { get; set; }
        public string CSERIESCODE { get; set; }
        public string CACCOUNTCODE { get; set; }
    }
}
