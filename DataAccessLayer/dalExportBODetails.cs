/*
 * Lists and exports newly opened accounts for the depository. Pending holds the shared FROM/WHERE
 * clause and Criteria holds its four values, so the screen list, the export select and the status
 * update all filter the same way. ExportBODetailList runs inside InTransaction: it locks the
 * pending rows, writes them to a text file, then sets them to status '11' so that a later export
 * no longer finds them. It returns coded text: "01" and a message when nothing is pending, or "99"
 * and the file path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Model.Files;
using Model.User;

namespace DataAccessLayer
{
    /// <summary>
    /// Export of newly opened accounts to the depository: accounts registered at the DP
    /// (CCLIENTSTATUS '06', or '07' released) and verified by a checker (CSTATUSFLAG 'V'); once
    /// written to the file they are '11' exported.
    /// </summary>
    public class dalExportBODetails : dalBase
    {
        public dalExportBODetails(modUsers oUser) : base(oUser) { }

        private const string Pending = @" FROM ClientMaster C WHERE C.NFIRMNUMBER = @p0 AND C.CSTATUSFLAG = 'V' AND C.CCLIENTSTATUS IN ('06', '07')
            AND (@p1 = '' OR C.CBRANCHCODE = @p1) AND (@p2 = '' OR C.CFAMILYCODE = @p2) AND (@p3 = '' OR C.CCLIENTBOID = @p3)";

        private object[] Criteria(modExportBODetails criteria)
        {
            return new object[] { CurModUser.FirmNumber, (criteria.BranchCode ?? string.Empty).Trim(), (criteria.FamilyCode ?? string.Empty).Trim(),
                (criteria.BOID ?? string.Empty).Trim() };
        }

        /// <summary>
        /// The accounts awaiting export, of the branch, family and BOID when given.
        /// </summary>
        public DataTable getExportBODetails(modExportBODetails criteria)
        {
            return GetDataTable("ClientMaster", @"SELECT C.CDPINTERNALREFERENCENO, C.CCLIENTBOID, C.CBRANCHCODE, C.CCLIENTNAME, C.CFAMILYCODE, C.CLDCLIENTCODE,
                'N' AS ""'N'""" + Pending + " ORDER BY C.CCLIENTBOID", Criteria(criteria));
        }

        /// <summary>
        /// A client's profile, its dates as dd/MM/yyyy text.
        /// </summary>
        public DataTable getBoClientDetail(string BOID)
        {
            // BOID is trimmed in SQL, and null is sent as ''. The columns are picked from the
            // dalClientMaster.ClientSelect query, wrapped as Q, with its dates turned into text.
            return GetDataTable("ClientMaster", @"SELECT Q.CBRANCHNAME, Q.CCLIENTBOID, Q.CCLIENTADDRESS1, Q.CCLIENTADDRESS2, Q.CCLIENTADDRESS3, Q.CCLIENTADDRESS4,
                Q.CCLIENTMOBILENO, Q.CCLIENTFAXNO, Q.CCUSTOMERSTATUS, Q.CCORRESPONDINGBPID, Q.CEMAILADDRESS, Q.CFAMILYNAME, Q.CFATHERHUSBANDNAME,
                Q.CITPANNUMBER, TO_CHAR(Q.CLIENTDOB, 'DD/MM/YYYY') AS CLIENTDOB, Q.CMAPIN, Q.CMINOR, Q.CSTANDINGINSTRUCTION,
                TO_CHAR(Q.DACCOUNTOPENINGDATE, 'DD/MM/YYYY') AS DACCOUNTOPENINGDATE, TO_CHAR(Q.DACCOUNTCLOSUREDATE, 'DD/MM/YYYY') AS DACCOUNTCLOSUREDATE,
                Q.CCUSTOMEROCCUPATIONTYPE, Q.CUSTOMERSUBSTATUS, Q.CCUSTOMERCATEGORY, Q.CAADHAARCARD, Q.CSECONDHOLDERNAME, Q.CSHFATHERHUSBANDNAME,
                Q.CTHIRDHOLDERNAME, Q.CTHFATHERHUSBANDNAME, Q.CSHMOBILENO, Q.CTHMOBILENO, Q.CSHMAPIN, Q.CTHMAPIN, Q.CTHITPANNUMBER, Q.CSHITPANNUMBER,
                Q.CSHAADHAARCARD, Q.CTHAADHAARCARD, Q.CNOMINEENAME, Q.CNOMINEEADDRESS1, Q.CNOMINEEADDRESS2, Q.CNOMINEEADDRESS3, Q.CNOMINEEADDRESS4,
                TO_CHAR(Q.DNOMINEEMINORDOB, 'DD/MM/YYYY') AS DNOMINEEMINORDOB, Q.CGUARDIANNAME, Q.CGUARDIANADDRESS1, Q.CGUARDIANADDRESS2,
                Q.CGUARDIANADDRESS3, Q.CGUARDIANADDRESS4, Q.CBANKACCOUNTTYPEDESC, Q.CBANKNAME, Q.CBANKADDRESS1, Q.CBANKADDRESS2, Q.CBANKADDRESS3,
                Q.CBANKADDRESS4, Q.CBANKACCOUNTNUMBER, Q.CRBIREFERENCENO, Q.CBANKMICRCODE, TO_CHAR(Q.DRBIAPPROVALDATE, 'DD/MM/YYYY') AS DRBIAPPROVALDATE,
                Q.CSEBIROCREGISTRATIONNO, Q.CTAXDEDUCTIONSTATUS, Q.CFORCORRPHONENO, Q.CFORCORRFAXNO, Q.CFORCORRFLAG, Q.CFORCORRADDRESS1,
                Q.CFORCORRADDRESS2, Q.CFORCORRADDRESS3, Q.CFORCORRADDRESS4
                FROM (" + dalClientMaster.ClientSelect + " WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = TRIM(@p1)) Q", CurModUser.FirmNumber, BOID ?? string.Empty);
        }

        /// <summary>
        /// Writes the accounts awaiting export (as listed) to BO_DPID_yyyyMMddHHmmss.txt in the
        /// user's output folder, a header line and one "|"-separated line an account, and marks
        /// them exported; "99" and the file's path.
        /// </summary>
        public string ExportBODetailList(modExportBODetails criteria)
        {
            return InTransaction((connection, transaction) =>
            {
                // FOR UPDATE locks the selected accounts until the transaction ends, so other
                // transactions cannot change them between the file being written and the status
                // update.
                DataTable clients = GetDataTable(connection, transaction, "ClientMaster", @"SELECT C.CCLIENTBOID, C.CDPINTERNALREFERENCENO, C.CCLIENTNAME,
                    C.CFATHERHUSBANDNAME, C.CITPANNUMBER, TO_CHAR(C.CLIENTDOB, 'DDMMYYYY') AS CLIENTDOB, C.NCUSTOMERSTATUSCODE, C.NCUSTOMERSUBSTATUSCODE,
                    C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4, C.CCLIENTPINCODE, C.CCLIENTMOBILENO, C.CEMAILADDRESS,
                    C.CSECONDHOLDERNAME, C.CSHITPANNUMBER, C.CTHIRDHOLDERNAME, C.CTHITPANNUMBER, C.CBANKACCOUNTNUMBER, C.NBANKACCOUNTTYPE, C.CBANKMICRCODE,
                    C.CIFSCCODE, C.CNOMINEENAME" + Pending + " ORDER BY C.CCLIENTBOID FOR UPDATE", Criteria(criteria));
                if (clients.Rows.Count == 0)
                    return "01No account awaits export.";

                List<string> lines = new List<string>();
                // The header holds record type 01, the user's DPID, today's date as ddMMyyyy and
                // the account count, so three accounts give a count field of 3.
                lines.Add(string.Join("|", "01", CurModUser.DPID, DateTime.Now.ToString("ddMMyyyy"), clients.Rows.Count.ToString()));
                foreach (DataRow dr in clients.Rows)
                {
                    // Each detail line is 02 followed by every selected column in SELECT order, so
                    // adding or moving a column in the query changes the file layout.
                    List<string> fields = new List<string> { "02" };
                    foreach (DataColumn column in clients.Columns)
                        fields.Add(Convert.ToString(dr[column]).Trim().Replace("|", " "));
                    lines.Add(string.Join("|", fields));
                }
                // With no output folder set, files go to Downloads under the application base
                // directory, which CreateDirectory makes if it is absent.
                string folder = string.IsNullOrWhiteSpace(CurModUser.COUTPUTFOLDERPATH) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads") : CurModUser.COUTPUTFOLDERPATH;
                Directory.CreateDirectory(folder);
                string path = Path.Combine(folder, string.Format("BO_{0}_{1:yyyyMMddHHmmss}.txt", CurModUser.DPID, DateTime.Now));
                File.WriteAllLines(path, lines);

                // Taking the substring from " WHERE" reuses Pending's conditions without its FROM,
                // giving UPDATE ClientMaster C SET CCLIENTSTATUS = '11' WHERE C.NFIRMNUMBER = @p0
                // ..., bound with the same four values.
                Command(connection, transaction, "UPDATE ClientMaster C SET CCLIENTSTATUS = '11'" + Pending.Substring(Pending.IndexOf(" WHERE")),
                    Criteria(criteria)).ExecuteNonQuery();
                return "99" + path;
            });
        }
    }
}
