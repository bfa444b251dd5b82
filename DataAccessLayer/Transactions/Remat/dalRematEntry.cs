/*
 * Reads and saves remat request forms in RematRequest, always scoped to the user's firm.
 * getRematDetails lists requests with client and ISIN names from left joins. SetRematEntry checks
 * the form, then inside one transaction refuses an RRF number held by another request and either
 * inserts a new entered ('A') row or updates one that is still entered. Results are strings whose
 * first two characters are a code, with 99 for success.
 */
using System;
using System.Data;
using Model.Settings;
using Model.Transactions.Remat;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Transactions.Remat
{
    /// <summary>
    /// Remat request forms (RematRequest); an RRF number is used once.
    /// </summary>
    public class dalRematEntry : dalBase
    {
        public dalRematEntry(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The request of the RRN (all when 0) of the form; requests of no form are in every form.
        /// </summary>
        public DataTable getRematDetails(long vRRNNumber, FormType vFormType)
        {
            // Holder names stored on the request win, and ClientMaster's names are the fallback. A
            // null CSTATUSFLAG is reported as 'A', the entered state that SetRematEntry can still
            // edit.
            return GetDataTable("RematRequest", @"SELECT X.NTRANSACTION, X.DENTRYDATE, X.NRRNNUMBER, X.CRRFNUMBER, X.NTYPEOFSECURITIES, X.CCLIENTBOID,
                    COALESCE(X.CSECONDHOLDER, C.CSECONDHOLDERNAME) AS CSECONDHOLDER, COALESCE(X.CTHIRDHOLDER, C.CTHIRDHOLDERNAME) AS CTHIRDHOLDER, X.CISINCODE,
                    X.NTOTALQUANTITY AS NQUANTITY, X.NNOOFCERTIFICATES AS NNOOFCERTIFICATE, X.CRRNSTATUS, X.CTYPEOFLOT, X.DLOCKINRELEASEDATE, X.NLOCKINCODE,
                    X.CLOCKINREMARKS, C.CCLIENTNAME AS CLIENTNAME, I.CCOMPANYNAME AS ISINNAME, X.CMAKER, COALESCE(X.CSTATUSFLAG, 'A') AS CSTATUSFLAG, X.NFILETYPE,
                    X.CMUTUALFUNDINDICATOR AS Cmutualfundindicator, X.CALLUNITSAMOUNTINDICATOR AS callunitsamountindicator, X.CCOURIERCODE AS ccouriercode,
                    X.CINTERNALDOCUMENTID AS cinternaldocumentid, X.DDISPATCHDATE AS ddispatchdate
                FROM RematRequest X
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
                WHERE X.NFIRMNUMBER = @p0 AND (@p1 = 0 OR X.NRRNNUMBER = @p1) AND COALESCE(X.CREQUESTTYPE, @p2) = @p2
                ORDER BY X.NTRANSACTION", CurModUser.FirmNumber, vRRNNumber, vFormType.ToString());
        }

        /// <summary>
        /// NTRANSACTION 0 adds the request, otherwise the entered request is edited.
        /// </summary>
        public string SetRematEntry(modRematEntry vRematEntry)
        {
            // Trimming makes a whitespace-only RRF count as missing, and the trimmed value is the
            // one both stored and checked for duplicates.
            string rrf = (vRematEntry.CRRFNUMBER ?? string.Empty).Trim();
            if (rrf.Length == 0)
                return "01RRF No is required.";
            // A null quantity counts as 0 and is refused.
            if ((vRematEntry.NQUANTITY ?? 0) <= 0)
                return "02Quantity must be greater than zero.";
            // Positions here are the @p numbers: the insert uses @p0 to @p22 and the update also
            // uses @p23 as its key. An RRN of 0 and a default dispatch date are stored as NULL, a
            // default entry date becomes today, and a mutual-fund flag of "Y" is stored as "M".
            object[] values = { CurModUser.FirmNumber, vRematEntry.CCLIENTBOID, vRematEntry.CISINCODE, rrf, vRematEntry.NRRNNUMBER == 0 ? (object)null : vRematEntry.NRRNNUMBER,
                (short)vRematEntry.NTYPEOFSECURITIES, vRematEntry.CTYPEOFLOT, vRematEntry.NQUANTITY, vRematEntry.NNOOFCERTIFICATE,
                vRematEntry.DENTRYDATE == default(DateTime) ? DateTime.Today : vRematEntry.DENTRYDATE.Date, CurModUser.LoginName, vRematEntry.CSECONDHOLDER,
                vRematEntry.CTHIRDHOLDER, vRematEntry.CRRNSTATUS, vRematEntry.DLOCKINRELEASEDATE, vRematEntry.NLOCKINCODE, vRematEntry.CLOCKINREMARKS, vRematEntry.NFILETYPE,
                vRematEntry.CIsMutualFundISIN == "Y" ? "M" : null, vRematEntry.CAllUnitsAmountNone, vRematEntry.CCourierCode, vRematEntry.CInternalID,
                vRematEntry.DDispatchDate == default(DateTime) ? (object)null : vRematEntry.DDispatchDate.Date, vRematEntry.NTRANSACTION };
            return InTransaction((c, t) =>
            {
                // Excluding the request's own NTRANSACTION lets an edit keep its RRF; a new
                // request has NTRANSACTION 0, so any row with that RRF blocks it.
                if (GetDataTable(c, t, "RematRequest", "SELECT 1 FROM RematRequest WHERE NFIRMNUMBER = @p0 AND CRRFNUMBER = @p1 AND NTRANSACTION <> @p2",
                    CurModUser.FirmNumber, rrf, vRematEntry.NTRANSACTION).Rows.Count > 0)
                    return string.Format("04RRF No {0} already exists.", rrf);
                // A request edited with the same RRF, say transaction 12, passes the check above
                // and reaches the update.
                if (vRematEntry.NTRANSACTION == 0)
                    ExecuteNonQuery(c, t, @"INSERT INTO RematRequest (NFIRMNUMBER, CCLIENTBOID, CISINCODE, CRRFNUMBER, NRRNNUMBER, NTYPEOFSECURITIES, CTYPEOFLOT,
                            NTOTALQUANTITY, NNOOFCERTIFICATES, DENTRYDATE, CMAKER, CSECONDHOLDER, CTHIRDHOLDER, CRRNSTATUS, DLOCKINRELEASEDATE, NLOCKINCODE,
                            CLOCKINREMARKS, NFILETYPE, CMUTUALFUNDINDICATOR, CALLUNITSAMOUNTINDICATOR, CCOURIERCODE, CINTERNALDOCUMENTID, DDISPATCHDATE, CSTATUSFLAG)
                        VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22, 'A')", values);
                else if (ExecuteNonQuery(c, t, @"UPDATE RematRequest SET CCLIENTBOID = @p1, CISINCODE = @p2, CRRFNUMBER = @p3, NRRNNUMBER = @p4, NTYPEOFSECURITIES = @p5,
                        CTYPEOFLOT = @p6, NTOTALQUANTITY = @p7, NNOOFCERTIFICATES = @p8, DENTRYDATE = @p9, CMAKER = @p10, CSECONDHOLDER = @p11, CTHIRDHOLDER = @p12,
                        CRRNSTATUS = @p13, DLOCKINRELEASEDATE = @p14, NLOCKINCODE = @p15, CLOCKINREMARKS = @p16, NFILETYPE = @p17, CMUTUALFUNDINDICATOR = @p18,
                        CALLUNITSAMOUNTINDICATOR = @p19, CCOURIERCODE = @p20, CINTERNALDOCUMENTID = @p21, DDISPATCHDATE = @p22
                    WHERE NFIRMNUMBER = @p0 AND NTRANSACTION = @p23 AND COALESCE(CSTATUSFLAG, 'A') = 'A'", values) == 0)
                    return "03RRF No Already Verified / Rejected / Exported";
                // The update only matches a row that is still entered (null counts as 'A'). Zero
                // affected rows means the row is missing or has moved on, which is reported as
                // code 03. CMAKER is rewritten to the editing user.
                return string.Format("99RRF No {0} saved successfully.", rrf);
            });
        }
    }
}
