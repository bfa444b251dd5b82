/*
 * Reads and writes courier dispatch lots: CourierDispatch rows keyed by courier, lot number and
 * type id, shown with their document and POD status descriptions. getCourierDetails filters by
 * courier with optional lot, type id and entry date, and when several lots match it returns only
 * their lot numbers. setCourierDetails validates the request, assigns a new lot number when given
 * lot 0, and upserts each line in one transaction. Result strings start with a two-character code,
 * "99" on success.
 */
using System;
using System.Data;
using System.Linq;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    public class dalCourierDetails : dalBase
    {
        public dalCourierDetails(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Ends in a space so a WHERE clause can be appended. The LEFT JOINs keep lines with no
        /// document or POD status.
        /// </summary>
        const string SelectDispatch = @"SELECT D.CCOURIERCODE, D.DENTRYDATE, D.NLOTNO, D.CTYPE, D.CTYPEID, D.NDOCUMENTCODE, D.CSEARCHKEY, D.CREMARK,
            D.CPODCODE, D.DPODDATE, D.NPODSTATUS, D.DPODSTATUSDATE, D.CPODSTATUSREMARK, D.CDOCUMENTTYPE AS Cdocumenttype,
            M.CDOCUMENTDESC, P.CPODSTATUSDESC
            FROM CourierDispatch D LEFT JOIN DocumentMaster M ON M.NDOCUMENTCODE = D.NDOCUMENTCODE
            LEFT JOIN PodStatusMaster P ON P.NPODSTATUS = D.NPODSTATUS ";

        /// <summary>
        /// The lines of one lot. With no lot number and several lots matching, vError is "01..."
        /// and the table holds one nLotNo row per lot.
        /// </summary>
        public DataTable getCourierDetails(modCourierDetailsParam vParam, out string vError)
        {
            // Lot 0, type id '' and a null date each mean "any". The CAST gives the null date
            // parameter a type PostgreSQL can compare.
            DataTable table = GetDataTable("CourierDispatch", SelectDispatch + @"WHERE D.CCOURIERCODE = @p0 AND (@p1 = 0 OR D.NLOTNO = @p1)
                AND (@p2 = '' OR D.CTYPEID = @p2) AND (CAST(@p3 AS DATE) IS NULL OR D.DENTRYDATE = @p3) ORDER BY D.NLOTNO, D.CTYPEID",
                vParam.cCourierCode ?? string.Empty, vParam.nLotNo, vParam.cTypeID ?? string.Empty, (object)vParam.dEntryDate ?? DBNull.Value);
            var lots = table.AsEnumerable().Select(r => Convert.ToInt32(r["NLOTNO"])).Distinct().ToList();
            // Lots 4 and 7 both matching give rows 4 and 7 with "01", so a lot can be picked. One
            // lot, or no rows at all, returns the lines with "99".
            if (lots.Count > 1)
            {
                vError = "01Multiple lots found.";
                DataTable lotTable = new DataTable("CourierDispatch");
                lotTable.Columns.Add("nLotNo", typeof(int));
                lots.ForEach(l => lotTable.Rows.Add(l));
                return lotTable;
            }
            vError = "99";
            return table;
        }

        public DataTable getCourierDetailsReport(modCourierReportDetails vParam, out string vError)
        {
            vError = "99";
            // Both ends of the date range are inclusive. A null or blank courier or type drops
            // that filter.
            return GetDataTable("CourierDispatch", SelectDispatch + @"WHERE D.DENTRYDATE BETWEEN @p0 AND @p1
                AND (COALESCE(@p2, '') = '' OR D.CCOURIERCODE = @p2) AND (COALESCE(@p3, '') = '' OR D.CTYPE = @p3)
                ORDER BY D.DENTRYDATE, D.CCOURIERCODE, D.NLOTNO, D.CTYPEID", vParam.dFromDate.Date, vParam.dToDate.Date, vParam.cCourierCode, vParam.cType);
        }

        public DataTable getCourierDocument(modCourierDetailsParam vParam)
        {
            return GetDataTable("DocumentMaster", "SELECT NDOCUMENTCODE, CDOCUMENTDESC FROM DocumentMaster ORDER BY NDOCUMENTCODE");
        }

        public DataTable getPODStatus()
        {
            return GetDataTable("PodStatusMaster", "SELECT NPODSTATUS, CPODSTATUSDESC FROM PodStatusMaster ORDER BY NPODSTATUS");
        }

        /// <summary>
        /// Saves the lines of a lot (lot 0 takes the courier's next lot number); a line already in
        /// the lot (same type id) gets its document, remark and POD details updated.
        /// </summary>
        public string setCourierDetails(modCourierDetailsParam vParam)
        {
            // These checks run before any transaction is opened.
            if (string.IsNullOrWhiteSpace(vParam.cCourierCode))
                return "01Courier code is required.";
            if (vParam.CourierDetails == null || vParam.CourierDetails.Count == 0)
                return "02No courier details to save.";
            if (vParam.CourierDetails.Any(d => string.IsNullOrWhiteSpace(d.cTypeID)))
                return "03Client or branch code is required on every line.";
            try
            {
                return InTransaction((c, t) =>
                {
                    int lotNo = vParam.nLotNo;
                    // Lot 0 takes the next lot number of this courier; a courier's first lot is 1.
                    if (lotNo == 0)
                        lotNo = Convert.ToInt32(Command(c, t, "SELECT COALESCE(MAX(NLOTNO), 0) + 1 FROM CourierDispatch WHERE CCOURIERCODE = @p0",
                            new object[] { vParam.cCourierCode }).ExecuteScalar());
                    foreach (modCourierDetails d in vParam.CourierDetails)
                    {
                        // A conflict on courier, lot and type id updates the line, keeping its
                        // original entry date and type. The header entry date wins over the
                        // line's. Type and document type keep only their first letter, defaulting
                        // to the header type or "C" and to "O". Document code 0 and a blank status
                        // become NULL. A non-numeric status raises a FormatException, which the
                        // catch below does not handle.
                        Command(c, t, @"INSERT INTO CourierDispatch (CCOURIERCODE, DENTRYDATE, NLOTNO, CTYPE, CTYPEID, NDOCUMENTCODE, CDOCUMENTTYPE, CSEARCHKEY,
                            CREMARK, CPODCODE, DPODDATE, NPODSTATUS, DPODSTATUSDATE, CPODSTATUSREMARK, COPERATOR)
                            VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14)
                            ON CONFLICT (CCOURIERCODE, NLOTNO, CTYPEID) DO UPDATE SET NDOCUMENTCODE = EXCLUDED.NDOCUMENTCODE, CDOCUMENTTYPE = EXCLUDED.CDOCUMENTTYPE,
                            CSEARCHKEY = EXCLUDED.CSEARCHKEY, CREMARK = EXCLUDED.CREMARK, CPODCODE = EXCLUDED.CPODCODE, DPODDATE = EXCLUDED.DPODDATE,
                            NPODSTATUS = EXCLUDED.NPODSTATUS, DPODSTATUSDATE = EXCLUDED.DPODSTATUSDATE, CPODSTATUSREMARK = EXCLUDED.CPODSTATUSREMARK, COPERATOR = EXCLUDED.COPERATOR",
                            new object[] { vParam.cCourierCode, (vParam.dEntryDate ?? d.dEntryDate).Date, lotNo, string.IsNullOrEmpty(d.cType) ? vParam.cType ?? "C" : d.cType.Substring(0, 1),
                                d.cTypeID, d.cDocType == 0 ? (object)DBNull.Value : d.cDocType, string.IsNullOrEmpty(vParam.cDocumentType) ? "O" : vParam.cDocumentType.Substring(0, 1),
                                d.cSearchKey, d.cRemark, d.cPODCode, d.dPODDate, string.IsNullOrWhiteSpace(d.cStatus) ? (object)DBNull.Value : Convert.ToInt16(d.cStatus),
                                d.dStatusDate, d.cStatusRemark, CurModUser.LoginName }).ExecuteNonQuery();
                    }
                    // The lot number is returned so a newly assigned lot is shown.
                    return string.Format("99Courier details saved successfully. Lot No. {0}", lotNo);
                });
            }
            catch (Npgsql.PostgresException ex) when (ex.SqlState == "23503")
            {
                // SQLSTATE 23503 is PostgreSQL's foreign key violation; its server message is
                // returned with "04", while other errors propagate.
                return "04Courier details not saved: " + ex.MessageText;
            }
        }
    }
}
