/*
 * Lists bills by a chosen filter, reads their charge lines, and applies manual rates from an
 * uploaded file. The save path runs inside one InTransaction call. It reads the file with
 * dalImportDrCrNote.ReadFile, updates the rate on each listed line, and collects the bill numbers
 * it touched. It then hands each of those bills once to dalBillPrepartion.ChargeBill. Results are
 * strings starting with a two-character code: "99" for success, "02" for a bad line, or ReadFile's
 * own message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Model.Transactions.BillDataGeneration;
using Model.User;

namespace DataAccessLayer.Transactions.BillDataGeneration
{
    public class dalManualBillAmendment : dalBase
    {
        public dalManualBillAmendment(modUsers oUser) : base(oUser) { }

        public DataTable getISIN()
        {
            // The company name is aliased cIsinName for the caller; rows are ordered by ISIN code.
            return GetDataTable("ISINMaster", "SELECT CISINCODE, CCOMPANYNAME AS cIsinName FROM ISINMaster ORDER BY CISINCODE");
        }

        /// <summary>
        /// Branches, families, clients, bill numbers or bill amounts of the bills dated in the
        /// period; an unknown filter gives an empty table.
        /// </summary>
        public DataTable getFilterData(string FilterCondition, DateTime FromDate, DateTime ToDate)
        {
            string select;
            // The shared FROM/WHERE text is spliced into {0}. For Branch this gives "FROM
            // BranchMaster R, BillMaster B JOIN ClientMaster C ... WHERE ... AND R.CBRANCHCODE =
            // C.CBRANCHCODE", so the master table joins through the client's code. BillNo has no
            // DISTINCT, so it gives one row per BillMaster row.
            switch (FilterCondition)
            {
                case "Branch": select = "SELECT DISTINCT C.CBRANCHCODE, R.CBRANCHNAME FROM BranchMaster R, {0} AND R.CBRANCHCODE = C.CBRANCHCODE ORDER BY 1"; break;
                case "Family": select = "SELECT DISTINCT C.CFAMILYCODE AS familycode, F.CFAMILYNAME FROM FamilyMaster F, {0} AND F.CFAMILYCODE = C.CFAMILYCODE ORDER BY 1"; break;
                case "Client": select = "SELECT DISTINCT B.CCLIENTBOID, C.CCLIENTNAME FROM {0} ORDER BY 1"; break;
                case "BillNo": select = "SELECT B.NBILLNUMBER FROM {0} ORDER BY 1"; break;
                case "Amount": select = "SELECT DISTINCT B.NBILLAMOUNT FROM {0} ORDER BY 1"; break;
                // The empty table has no columns, so callers must not expect the filter's column
                // names.
                default: return new DataTable("BillMaster");
            }
            // Both bounds are cut to midnight and BETWEEN includes both, so a one-day period has
            // FromDate equal to ToDate.
            return GetDataTable("BillMaster", string.Format(select, @"BillMaster B JOIN ClientMaster C ON C.NFIRMNUMBER = B.NFIRMNUMBER AND C.CCLIENTBOID = B.CCLIENTBOID
                WHERE B.NFIRMNUMBER = @p0 AND B.DBILLDATE BETWEEN @p1 AND @p2"), CurModUser.FirmNumber, FromDate.Date, ToDate.Date);
        }

        /// <summary>
        /// The charge lines of transactions, filtered on what the criteria give: bill number,
        /// client, ISIN, transaction date.
        /// </summary>
        public DataTable getBillDetails(modManualBillamendments modParam)
        {
            // Each unset criterion turns its test off: bill number 0, an empty client or ISIN, or
            // a null date. Only lines with an NSDL DPM transaction number are listed. ROWID comes
            // back as text and is the key the amendment file refers to.
            return GetDataTable("BillDetail", @"SELECT D.NBILLNUMBER, D.DTRANSACTIONDATE, D.CCLIENTBOID, C.CCLIENTNAME, D.CISINCODE, I.CCOMPANYNAME AS CISINNAME,
                D.CDRCR, D.NQUANTITY, D.CCLRATE, D.NRATEAPPLIED, D.NNSDLRATEAPPLICABLE, D.NMANUALRATE, D.NNSDLDPMTRANSACTIONNO, D.NFEESCODE, CAST(D.ROWID AS TEXT) AS ROWID
                FROM BillDetail D LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = D.NFIRMNUMBER AND C.CCLIENTBOID = D.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = D.CISINCODE
                WHERE D.NFIRMNUMBER = @p0 AND D.NNSDLDPMTRANSACTIONNO IS NOT NULL AND (@p1 = 0 OR D.NBILLNUMBER = @p1)
                    AND (@p2 = '' OR D.CCLIENTBOID = @p2) AND (@p3 = '' OR D.CISINCODE = @p3) AND (@p4::DATE IS NULL OR D.DTRANSACTIONDATE = @p4::DATE)
                ORDER BY D.NBILLNUMBER, D.DTRANSACTIONDATE, D.ROWID", CurModUser.FirmNumber, modParam.NBILLNUMBER, modParam.CCLIENTBOID ?? string.Empty,
                modParam.CISINCODE ?? string.Empty, (object)modParam.DTRANSACTIONDATE);
        }

        /// <summary>
        /// Sets manual rates from a file in the user's output folder, "ROWID,rate" a line (an empty
        /// rate or -1 removes it), then charges and totals the bills again.
        /// </summary>
        public string saveManualBillDetails(string filename, string CSTONNET)
        {
            string[] lines;
            // A non-null answer from ReadFile is returned as it stands, and nothing is written.
            string missing = DataAccessLayer.Utility.Addon.dalImportDrCrNote.ReadFile(CurModUser, filename, out lines);
            if (missing != null)
                return missing;
            int firm = CurModUser.FirmNumber;
            try
            {
                // The rate updates and the recharges use the same connection and transaction.
                int count = InTransaction((cn, tx) =>
                {
                    // The set means a bill is recharged once, however many of its lines are in the
                    // file. For example, lines of bills 12, 12 and 15 give two ChargeBill calls
                    // and a count of 2.
                    HashSet<long> bills = new HashSet<long>();
                    foreach (string line in lines)
                    {
                        if (line.Trim().Length == 0) continue;
                        string[] f = line.Split(',');
                        // "501,12.5" sets 12.5, while "501," or "501" sets -1, which removes the
                        // manual rate. The invariant culture makes "." the decimal separator. A
                        // malformed number throws an exception that is caught below as "02".
                        decimal rate = f.Length > 1 && f[1].Trim().Length > 0 ? decimal.Parse(f[1].Trim(), CultureInfo.InvariantCulture) : -1;
                        DataTable bill = GetDataTable(cn, tx, "x", "UPDATE BillDetail SET NMANUALRATE = @p2 WHERE NFIRMNUMBER = @p0 AND ROWID = @p1 RETURNING NBILLNUMBER",
                            firm, long.Parse(f[0].Trim()), rate);
                        // No returned row means the ROWID is not a line of this firm. The
                        // exception ends the whole file's work.
                        if (bill.Rows.Count == 0) throw new FormatException("Bill line " + f[0].Trim() + " not found.");
                        bills.Add(Convert.ToInt64(bill.Rows[0][0]));
                    }
                    foreach (long billNo in bills)
                        dalBillPrepartion.ChargeBill(cn, tx, firm, billNo);
                    return bills.Count;
                });
                return string.Format("99{0} Bill(s) amended.", count);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                return "02" + ex.Message;
            }
        }
    }
}
