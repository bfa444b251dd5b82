/*
 * Reads, for the user's firm, the client address rows to print on labels and the label sheet
 * layout.
 */
using System.Data;
using Model.User;
using Model.Utility.Addon;

namespace DataAccessLayer.Utility.Addon
{
    /// <summary>
    /// Client addresses for labels and the company's label sheet layout.
    /// </summary>
    public class dalPrintLabels : dalBase
    {
        public dalPrintLabels(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The clients of the BOID range and branch (blank = no limit).
        /// </summary>
        public DataTable getPrintLabelDetails(modPrintLabelParam vmodPrintLabelParam)
        {
            // A blank bound or branch turns its test off through the @p = '' check; the BOID range
            // compares strings and includes both ends.
            return GetDataTable("ClientMaster", @"SELECT CCLIENTBOID, CCLIENTNAME, CCLIENTADDRESS1, CCLIENTADDRESS2, CCLIENTADDRESS3, CCLIENTADDRESS4, CCLIENTPINCODE
                FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND (@p1 = '' OR CCLIENTBOID >= @p1) AND (@p2 = '' OR CCLIENTBOID <= @p2)
                AND (@p3 = '' OR CBRANCHCODE = @p3) ORDER BY CCLIENTBOID", CurModUser.FirmNumber, (vmodPrintLabelParam.CFROMCLIENTBOID ?? string.Empty).Trim(),
                (vmodPrintLabelParam.CTOCLIENTBOID ?? string.Empty).Trim(), (vmodPrintLabelParam.CBRANCHCODE ?? string.Empty).Trim());
        }

        public DataTable getLabelFormat()
        {
            // Reads the firm's row count, column count, label size and margins as stored, with no
            // defaults when the firm has no row.
            return GetDataTable("LabelFormat", @"SELECT NLABELROWS, NLABELCOLS, NLABELHEIGHT, NLABELWIDTH, NCOLMARGIN, NROWMARGIN, CPRINTBOID
                FROM LabelFormat WHERE NFIRMNUMBER = @p0", CurModUser.FirmNumber);
        }
    }
}
