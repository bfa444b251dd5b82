using System;
using System.Data;
using Model.Settings;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Transactions.Demat
{
    /// <summary>
    /// Demat requests (DematRequest) by status; CREQUESTTYPE names the form a request came from
    /// (none: every form but LockIn).
    /// </summary>
    public class dalDematVerifyUnverifyReject : dalBase
    {
        public dalDematVerifyUnverifyReject(modUsers oUser) : base(oUser) { }

        internal const string DematSql = @"SELECT X.CDRFNUMBER, X.CDRFNUMBER AS NSERIALNO, X.CCLIENTBOID, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME, X.DENTRYDATE, X.CISINCODE,
                COALESCE(I.CCOMPANYNAME, '') AS CCOMPANYNAME, X.NTOTALQUANTITY AS NQUANTITY, COALESCE(X.NNOOFCERTIFICATES, 0) AS NNOOFCERTIFICATES,
                COALESCE(X.CTYPEOFSECURITIES, '') AS CTYPEOFSECURITIES, X.DLOCKINEXPIRYDATE AS Dlockinexpirydate, X.CMAKER, X.CCHECKER,
                X.NTRANSACTION, 1 AS NSUBTRANSACTION
            FROM DematRequest X
            LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CCLIENTBOID
            LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
            WHERE X.NFIRMNUMBER = @p0 AND ";

        /// <summary>
        /// The requests of the form in the status, entered on the date when one is given.
        /// </summary>
        public DataTable getDematApprovalDetails(string vDpStatus, DateTime? vEntryDate, FormType vReport)
        {
            return GetDataTable("DematRequest", @"SELECT Q.*, D.CREFNO, D.DDISPATCHDATE, D.CREJECTIONREASON, COALESCE(C.CSECONDHOLDERNAME, '') AS CSECONDHOLDERNAME,
                    COALESCE(C.CTHIRDHOLDERNAME, '') AS CTHIRDHOLDERNAME, S.CDPSTATUSDESCRIPTION, I.NFACEVALUE, K.CCERTIFICATENUMBER, K.CFOLIONUMBER,
                    K.NSTARTDISTINCTIVENO, K.NENDDISTINCTIVENO
                FROM (" + DematSql + @"COALESCE(X.CSTATUSFLAG, 'A') = @p1 AND COALESCE(X.CREQUESTTYPE, NULLIF(@p2, 'LockIn')) = @p2
                    AND (CAST(@p3 AS DATE) IS NULL OR X.DENTRYDATE = @p3)) Q
                JOIN DematRequest D ON D.NTRANSACTION = Q.NTRANSACTION
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = D.NFIRMNUMBER AND C.CCLIENTBOID = D.CCLIENTBOID
                LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
                LEFT JOIN ISINMaster I ON I.CISINCODE = D.CISINCODE
                LEFT JOIN LATERAL (SELECT * FROM DematCertificate Z WHERE Z.NTRANSACTION = D.NTRANSACTION ORDER BY Z.NSUBTRANSACTION LIMIT 1) K ON TRUE
                ORDER BY Q.NTRANSACTION",
                CurModUser.FirmNumber, vDpStatus ?? string.Empty, vReport.ToString(), vEntryDate.HasValue ? (object)vEntryDate.Value.Date : DBNull.Value);
        }

        /// <summary>
        /// Applies the lines of the file (in the user's output folder) "NTRANSACTION,ACTION[,reason]"
        /// to the requests of the form: V verifies an entered request and adds its quantity to the
        /// client's holding, U unverifies a verified one without a registrar rejection and takes it
        /// back, R rejects an entered one. A checker may not approve his own entry. All lines or none.
        /// </summary>
        public string SetDematApproval(DateTime vDispatchDate, string vFileName, FormType vReport)
        {
            string[] fileLines;
            string missing = DataAccessLayer.Utility.Addon.dalImportDrCrNote.ReadFile(CurModUser, vFileName, out fileLines);
            if (missing != null)
                return missing;
            try
            {
                int count = InTransaction((c, t) =>
                {
                    int n = 0;
                    foreach (string line in fileLines)
                    {
                        string[] f = line.Split(',');
                        if (f[0].Trim().Length == 0) continue;
                        long tran;
                        string action = f.Length > 1 ? f[1].Trim().ToUpper() : string.Empty;
                        if (!long.TryParse(f[0].Trim(), out tran) || (action != "V" && action != "U" && action != "R"))
                            throw new Refused(string.Format("02Invalid line in {0}: {1}", vFileName, line));
                        DataTable row = GetDataTable(c, t, "DematRequest", @"SELECT CDRFNUMBER, CCLIENTBOID, CISINCODE, NTOTALQUANTITY, CMAKER, COALESCE(CSTATUSFLAG, 'A') AS CSTATUSFLAG,
                            COALESCE(CLOCKINSTATUS, 'N') AS CLOCKINSTATUS, DREJECTIONDATE FROM DematRequest WHERE NFIRMNUMBER = @p0 AND NTRANSACTION = @p1 AND COALESCE(CREQUESTTYPE, NULLIF(@p2, 'LockIn')) = @p2 FOR UPDATE",
                            CurModUser.FirmNumber, tran, vReport.ToString());
                        if (row.Rows.Count == 0 || Convert.ToString(row.Rows[0]["CSTATUSFLAG"]) != (action == "U" ? "V" : "A"))
                            throw new Refused(string.Format("03Demat request {0} is not {1}.", tran, action == "U" ? "verified" : "pending"));
                        DataRow dr = row.Rows[0];
                        if (action == "U" && dr["DREJECTIONDATE"] != DBNull.Value)
                            throw new Refused(string.Format("07DRF No {0} has a registrar rejection; delete it first.", dr["CDRFNUMBER"]));
                        if (action != "U" && string.Equals(Convert.ToString(dr["CMAKER"]), CurModUser.LoginName, StringComparison.OrdinalIgnoreCase))
                            throw new Refused(string.Format("04DRF No {0} was entered by you; another user must check it.", dr["CDRFNUMBER"]));
                        ExecuteNonQuery(c, t, @"UPDATE DematRequest SET CSTATUSFLAG = @p2, CCHECKER = @p3, DDISPATCHDATE = COALESCE(@p4, DDISPATCHDATE),
                            CREJECTIONREASON = @p5 WHERE NFIRMNUMBER = @p0 AND NTRANSACTION = @p1", CurModUser.FirmNumber, tran, action == "U" ? "A" : action,
                            action == "U" ? null : CurModUser.LoginName, vDispatchDate == default(DateTime) || action != "V" ? (object)null : vDispatchDate.Date,
                            action == "R" && f.Length > 2 ? f[2].Trim() : null);
                        if (action != "R")
                            VerifyHolding(c, t, CurModUser.FirmNumber, "DematRequest", tran, action == "U" ? -1 : 1);
                        n++;
                    }
                    if (n == 0)
                        throw new Refused(string.Format("05No request in {0}.", vFileName));
                    return n;
                });
                return string.Format("99{0} demat request(s) saved successfully.", count);
            }
            catch (Refused ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// The holding change of verifying (vSign 1) or unverifying (-1) the request of DematRequest
        /// or RematRequest: a demat adds its quantity to the client's balance (lock-in, type 15, when
        /// locked in), a remat takes it out of his free balance.
        /// </summary>
        internal static void VerifyHolding(NpgsqlConnection c, NpgsqlTransaction t, int firm, string vTable, long tran, int vSign)
        {
            bool demat = vTable == "DematRequest";
            DataRow dr = GetDataTable(c, t, vTable, "SELECT CCLIENTBOID, CISINCODE, NTOTALQUANTITY, " + (demat ? "COALESCE(CLOCKINSTATUS, 'N')" : "'N'")
                + " AS CLOCKINSTATUS FROM " + vTable + " WHERE NFIRMNUMBER = @p0 AND NTRANSACTION = @p1", firm, tran).Rows[0];
            AddToHolding(c, t, firm, Convert.ToString(dr["CCLIENTBOID"]), Convert.ToString(dr["CISINCODE"]), (short)(Convert.ToString(dr["CLOCKINSTATUS"]) == "Y" ? 15 : 11),
                (demat ? vSign : -vSign) * Convert.ToDecimal(dr["NTOTALQUANTITY"]));
        }

        /// <summary>
        /// Adds the quantity (less when negative) to the client's balance of the type on the
        /// company's current holding date (dalHolding.CurrentDate); a balance may not go below
        /// zero.
        /// </summary>
        internal static void AddToHolding(NpgsqlConnection c, NpgsqlTransaction t, int firm, string boid, string isin, short type, decimal quantity)
        {
            DataTable dt = GetDataTable(c, t, "Holding", @"INSERT INTO Holding (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE, NFREEBALANCE, NLEDBALANCE)
                VALUES (@p0, @p1, @p2, @p3, " + dalHolding.CurrentDate("@p0") + @", @p4, @p4)
                ON CONFLICT (NFIRMNUMBER, CCLIENTBOID, CISINCODE, NBENACCOUNTTYPE, DHOLDINGDATE)
                DO UPDATE SET NFREEBALANCE = Holding.NFREEBALANCE + EXCLUDED.NFREEBALANCE, NLEDBALANCE = Holding.NLEDBALANCE + EXCLUDED.NLEDBALANCE
                RETURNING NFREEBALANCE", firm, boid, isin, type, quantity);
            if (Convert.ToDecimal(dt.Rows[0]["NFREEBALANCE"]) < 0 || (type == 11 && quantity < 0 && dalPledgeRequest.FreeHolding(c, t, firm, boid, isin) < 0))
                throw new Refused(string.Format("06Not enough balance of {0} for client {1}.", isin, boid));
        }
    }
}
