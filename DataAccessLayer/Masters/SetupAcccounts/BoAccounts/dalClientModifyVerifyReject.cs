/*
 * Applies a checker's verify or reject decisions, read from a text file, to pending client
 * modification requests. The whole file is parsed and checked before the database is touched.
 * Inside one InTransaction call, a first pass locks each request and refuses any that is not
 * pending or was entered by the current user. A second pass then copies each verified request into
 * ClientMaster, POADetails and CoparcenerMaster through Apply, and stamps every request with its
 * status and checker. Apply builds its UPDATE from the two static column lists, so a new copied
 * column needs a pair or a same-named entry there. Results are strings whose two-digit prefix is
 * 02 to 05 for a refusal and 99 for success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Masters.SetupAcccounts.BoAccounts
{
    /// <summary>
    /// The checker's decisions on pending client modification requests.
    /// </summary>
    public class dalClientModifyVerifyReject : dalBase
    {
        /// <summary>
        /// The user passed to dalBase is read later as CurModUser, which supplies the firm number
        /// for the pending check and the login name stored as checker and modifier.
        /// </summary>
        public dalClientModifyVerifyReject(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Request fields copied to the client master on verification: client master column, then
        /// the request's value.
        /// </summary>
        private static readonly string[] ClientMasterFields =
        {
            "CSTANDINGINSTRUCTION", "R.CSTANDINGINSTRUCTION", "CCLIENTSHORTNAME", "R.CCLIENTSHORTNAME",
            "NCUSTOMEROCCUPATION", "CAST(NULLIF(TRIM(R.COCCUPATIONCODE), '') AS SMALLINT)", "CCLIENTNAME", "R.CCLIENTNAME",
            "CFATHERHUSBANDNAME", "R.CCLIENTFATHERHUSBANDNAME", "CITPANNUMBER", "R.CCLIENTPAN", "CLIENTDOB", "R.DCLIENTDOB",
            "CFORCORRFLAG", "COALESCE(NULLIF(TRIM(R.CCLIENTADDINDICATOR), ''), 'N')", "CCLIENTADDRESS1", "R.CCLIENTADDRESS1", "CCLIENTADDRESS2", "R.CCLIENTADDRESS2",
            "CCLIENTADDRESS3", "R.CCLIENTADDRESS3", "CCLIENTADDRESS4", "R.CCLIENTADDRESS4", "CCLIENTPINCODE", "R.CCLIENTPINCODE",
            "CCLIENTTELEPHONENO", "R.CCLIENTPHONENO", "CCLIENTFAXNO", "R.CCLIENTFAXNO", "CFORCORRADDRESS1", "R.CCLIENTFORCORADDRESS1",
            "CFORCORRADDRESS2", "R.CCLIENTFORCORADDRESS2", "CFORCORRADDRESS3", "R.CCLIENTFORCORADDRESS3", "CFORCORRADDRESS4", "R.CCLIENTFORCORADDRESS4",
            "CFORCORRPINCODE", "R.CCLIENTFORCORPINCODE", "CFORCORRPHONENO", "R.CCLIENTFORCORPHONENO", "CFORCORRFAXNO", "R.CCLIENTFORCORFAXNO",
            "CEMAILADDRESS", "R.CCLIENTEMAILID", "CCLIENTMOBILENO", "R.CCLIENTMOBILENO", "CSMSFLAG", "R.CCLIENTSMS",
            "CAUTHFLAG", "R.CCLIENTAUTHFLAG", "CCLIENTPANFLAG", "R.CCLIENTPANFLAG", "CNONOMINEE", "R.CCLIENTNONOMINATIONFLAG",
            "CCOMMODITYFLAG", "R.CCLIENTCOMMODITYFLAG", "CBENSTATUSCHANGEREASON", "R.CCLIENTCLOSUREREASON", "CAADHAARCARD", "R.CFIRSTHOLDERAADHAAR",
            "CSECONDHOLDERNAME", "R.CSECONDHOLDERNAME", "CSHFATHERHUSBANDNAME", "R.CSECONDHOLDERFATHERHUSBANDNAME", "CSHITPANNUMBER", "R.CSECONDHOLDERPAN",
            "CSHEMAIL", "R.CSECONDHOLDEREMAILID", "CSHMOBILENO", "R.CSECONDHOLDERMOBILENO", "CSHSMSFLAG", "R.CSECONDHOLDERSMS",
            "CSECONDHOLDERAUTHFLAG", "R.CSECONDHOLDERAUTHFLAG", "CSHAADHAARCARD", "R.CSECONDHOLDERAADHAAR",
            "CTHIRDHOLDERNAME", "R.CTHIRDHOLDERNAME", "CTHFATHERHUSBANDNAME", "R.CTHIRDHOLDERFATHERHUSBANDNAME", "CTHITPANNUMBER", "R.CTHIRDHOLDERPAN",
            "CTHEMAIL", "R.CTHIRDHOLDEREMAILID", "CTHMOBILENO", "R.CTHIRDHOLDERMOBILENO", "CTHSMSFLAG", "R.CTHIRDHOLDERSMS",
            "CTHIRDHOLDERAUTHFLAG", "R.CTHIRDHOLDERAUTHFLAG", "CTHIRDHOLDERPANFLAG", "R.CTHIRDHOLDERPANFLAG", "CTHAADHAARCARD", "R.CTHIRDHOLDERAADHAAR",
            "CBANKACCOUNTNUMBER", "R.CBANKACCOUNTNO", "NBANKACCOUNTTYPE", "R.CBANKACCOUNTTYPE", "CBANKNAME", "R.CBANKNAME", "CIFSCCODE", "R.CIFSC",
            "CRBIREFERENCENO", "R.CRBIREFNO", "DRBIAPPROVALDATE", "TO_DATE(NULLIF(TRIM(R.CRBIAPPDATE), ''), 'DD/MM/YYYY')",
            "CSEBIROCREGISTRATIONNO", "R.CSEBIREGNO", "CTAXDEDUCTIONSTATUS", "R.CTAXDEDCSTATUS", "CBANKMICRCODE", "R.CMICRCODE",
            "CBANKADDRESS1", "R.CBANKADDRESS1", "CBANKADDRESS2", "R.CBANKADDRESS2", "CBANKADDRESS3", "R.CBANKADDRESS3", "CBANKADDRESS4", "R.CBANKADDRESS4",
            "CBANKPINCODE", "R.CBANKPINCODE",
            "CMINOR", "R.CNOMINEEGUARDIANINDICATOR", "CNOMINEENAME", "R.CNOMINEEGUARDIANNAME", "CNOMINEEMINOR", "R.CMINORNOMINEEINDICATOR",
            "CGUARDIANNAME", "R.CMINORNOMINEEGUARDIANNAME", "DNOMINEEMINORDOB", "TO_DATE(NULLIF(TRIM(R.CMINORNOMINEEDOB), ''), 'DD/MM/YYYY')",
            "CNOMINEEADDRESS1", "R.CNOMINEEADDRESS1", "CNOMINEEADDRESS2", "R.CNOMINEEADDRESS2", "CNOMINEEADDRESS3", "R.CNOMINEEADDRESS3",
            "CNOMINEEADDRESS4", "R.CNOMINEEADDRESS4", "CNOMINEEPINCODE", "R.CNOMINEEPINCODE", "CGUARDIANADDRESS1", "R.CMINORNOMINEEGUARDIANADD1",
            "CGUARDIANADDRESS2", "R.CMINORNOMINEEGUARDIANADD2", "CGUARDIANADDRESS3", "R.CMINORNOMINEEGUARDIANADD3", "CGUARDIANADDRESS4", "R.CMINORNOMINEEGUARDIANADD4",
            "CGUARDIANPINCODE", "R.CMINORNOMINEEGUARDIANPINCODE",
            "CRGESS", "R.CRGESS", "CBSDA", "R.CBSDAFLAG", "CCUSTODIALFLAG", "R.CCUSTODIALFLAG",
            // Kept when the request leaves them blank: the Add view loads none but the first.
            "DDOCUMENTRECEIVEDDATE", "COALESCE(R.DDOCUMENTRECEIVEDDATE, C.DDOCUMENTRECEIVEDDATE)", "CALTERNATEEMAILID", "COALESCE(NULLIF(TRIM(R.CALTERNATEEMAILID), ''), C.CALTERNATEEMAILID)",
            "DSHDOB", "COALESCE(R.DSHDOB, C.DSHDOB)", "DTHDOB", "COALESCE(R.DTHDOB, C.DTHDOB)",
            "CTHRECEIVEANNUALREPORTS", "COALESCE(NULLIF(TRIM(R.CTHRECEIVEANNUALREPORTS), ''), C.CTHRECEIVEANNUALREPORTS)",
            // The request keeps these flags as 1/0, the client master as Y/N.
            "N2NDNOMINEEGUARDIANSAME1ST", "TRANSLATE(R.N2NDNOMINEEGUARDIANSAME1ST, '10', 'YN')", "N3RDNOMINEEGUARDIANSAME1ST", "TRANSLATE(R.N3RDNOMINEEGUARDIANSAME1ST, '10', 'YN')"
        };

        /// <summary>
        /// Request columns of the same name and meaning in the client master.
        /// </summary>
        private static readonly string[] SameFields =
        {
            "NFLAGFORSHAREPERCENTAGE", "C1STNOMINEESHAREPERCENTAGE", "C1STNOMINEEAADHAARID", "C1STNOMINEEPAN", "N1STNOMINEENMOBILENO", "C1STNOMINEENTELNO",
            "C1STNOMINEENEMAILID", "N1STGUARDIANMOBILENO", "C1STGUARDIANTELNO", "C1STGUARDIANEMAILID",
            "C2NDNOMINEENAME", "C2NDMINORNOMINEEGUARDIANNAME", "DDOB2NDMINORNOMINEE", "C2NDNOMINEESHAREPERCENTAGE",
            "C2NDNOMINEEAADHAARID", "C2NDNOMINEEPAN", "C2NDNOMINEEADDRESS1", "C2NDNOMINEEADDRESS2", "C2NDNOMINEEADDRESS3", "C2NDNOMINEEADDRESS4",
            "C2NDNOMINEEPINCODE", "N2NDNOMINEENMOBILENO", "C2NDNOMINEENTELNO", "C2NDNOMINEENEMAILID", "C2NDGUARDIANADDRESS1", "C2NDGUARDIANADDRESS2",
            "C2NDGUARDIANADDRESS3", "C2NDGUARDIANADDRESS4", "C2NDGUARDIANPINCODE", "N2NDGUARDIANMOBILENO", "C2NDGUARDIANTELNO", "C2NDGUARDIANEMAILID",
            "C3RDNOMINEENAME", "C3RDMINORNOMINEEGUARDIANNAME", "DDOB3RDMINORNOMINEE", "C3RDNOMINEESHAREPERCENTAGE",
            "C3RDNOMINEEAADHAARID", "C3RDNOMINEEPAN", "C3RDNOMINEEADDRESS1", "C3RDNOMINEEADDRESS2", "C3RDNOMINEEADDRESS3", "C3RDNOMINEEADDRESS4",
            "C3RDNOMINEEPINCODE", "N3RDNOMINEENMOBILENO", "C3RDNOMINEENTELNO", "C3RDNOMINEENEMAILID", "C3RDGUARDIANADDRESS1", "C3RDGUARDIANADDRESS2",
            "C3RDGUARDIANADDRESS3", "C3RDGUARDIANADDRESS4", "C3RDGUARDIANPINCODE", "N3RDGUARDIANMOBILENO", "C3RDGUARDIANTELNO", "C3RDGUARDIANEMAILID",
            "C2NDALTEMAILID", "C3RDALTEMAILID", "CESTATEMENT", "CRECEIVEANNUALREPORTS", "CEMAILIDFAMILYFLAG", "CMOBILENUMBERFAMILYFLAG",
            "CPROOFOFADDRESSSUBMITTED", "CPOSITIVECONFIRMATION", "CSARAL", "CSHRECEIVEANNUALREPORTS", "CSHEMAILIDFAMILYFLAG",
            "CSHMOBILENUMBERFAMILYFLAG", "CTHEMAILIDFAMILYFLAG", "CTHMOBILENUMBERFAMILYFLAG", "CAUTOPLEDGEINDICATOR",
            "CUPIID", "NNUMBEROFCOPARCENERSORMEMBERS", "NGENDEROFKARTA", "NAADHAAROFKARTA", "NANCESTRALFLAG", "DDATEOFFORMATION", "DDOBOFKARTA",
            "CNAMEOFKARTA", "CFATHERSNAMEOFKARTA", "CPANOFKARTA", "CAADHAARAUTHENTICATEDWITHUIDAI", "CREASONFORNONUPDATIONOFAADHAAR",
            "CSHAADHAARAUTHWITHUIDAI", "CSHREASONFORNONUPOFAADHAAR", "CTHAADHAARAUTHWITHUIDAI", "CTHREASONFORNONUPOFAADHAAR"
        };

        /// <summary>
        /// The file (under the user's output folder) holds one decision a line:
        /// "transaction no.,V" verifies the request, "transaction no.,R" rejects it. A verified
        /// request is copied to the client master, its POA links and coparceners; all decisions
        /// of the file are taken in one transaction, and none when one of them is refused.
        /// </summary>
        public string SaveBoModifyVerifyReject(string vFileName)
        {
            string[] fileLines;
            // ReadFile fills fileLines; a non-null result is returned unchanged as this method's
            // result, and no line is parsed.
            string missing = DataAccessLayer.Utility.Addon.dalImportDrCrNote.ReadFile(CurModUser, vFileName, out fileLines);
            if (missing != null)
                return missing;
            // Decisions keep the file's order, which is the order they are applied in; a
            // transaction number listed twice is kept twice.
            List<KeyValuePair<long, string>> decisions = new List<KeyValuePair<long, string>>();
            // Blank or whitespace-only lines are skipped rather than treated as invalid.
            foreach (string line in fileLines.Where(l => l.Trim().Length > 0))
            {
                string[] fields = line.Split(',');
                long transactionNo;
                // Only the second field is read and it is case-insensitive, so "1045, v" gives
                // 1045 and "V"; a line with no comma gives an empty decision and fails the next
                // test, and fields after the second are ignored.
                string decision = fields.Length > 1 ? fields[1].Trim().ToUpper() : string.Empty;
                // One bad line rejects the whole file with code 02 before any decision is taken.
                if (!long.TryParse(fields[0].Trim(), out transactionNo) || (decision != "V" && decision != "R"))
                    return string.Format("02Invalid line in {0}: {1}", vFileName, line);
                decisions.Add(new KeyValuePair<long, string>(transactionNo, decision));
            }
            // A file that holds only blank lines ends here.
            if (decisions.Count == 0)
                return string.Format("02No request in {0}.", vFileName);
            // Only PostgreSQL errors raised by the database work are turned into a code 05
            // message; other exceptions propagate to the caller.
            try
            {
                // The lambda's string is the method's result, so each early return below ends the
                // batch with that message.
                return InTransaction((connection, transaction) =>
                {
                    // The first pass only reads and locks, so a refusal here returns before any
                    // row has been written.
                    foreach (var decision in decisions)
                    {
                        // FOR UPDATE holds a lock on each pending request for the rest of the
                        // transaction, so a concurrent checker cannot change its status between
                        // this check and the update below. CSTATUS 'A' marks a request as still
                        // pending.
                        DataTable request = GetDataTable(connection, transaction, "ClientModificationRequest",
                            "SELECT CMAKER FROM ClientModificationRequest WHERE NFIRMNUMBER = @p0 AND NTRANSACTIONNO = @p1 AND CSTATUS = 'A' FOR UPDATE",
                            CurModUser.FirmNumber, (int)decision.Key);
                        // The request is refused with code 03 if it does not exist for this firm
                        // or is no longer pending.
                        if (request.Rows.Count == 0)
                            return string.Format("03Pending modification request {0} not found.", decision.Key);
                        // The maker-checker rule is enforced here: a login that matches the
                        // request's maker, ignoring case, cannot decide on that request.
                        if (string.Equals(Convert.ToString(request.Rows[0]["CMAKER"]), CurModUser.LoginName, StringComparison.OrdinalIgnoreCase))
                            return string.Format("04Modification request {0} was entered by you; another user must verify or reject it.", decision.Key);
                    }
                    // The second pass runs only after every decision has passed the checks above.
                    foreach (var decision in decisions)
                    {
                        // A rejected request changes nothing in the client data; only its status
                        // row below is updated.
                        if (decision.Value == "V")
                            Apply(connection, transaction, (int)decision.Key);
                        // The status becomes the decision letter, 'V' or 'R', so the request is no
                        // longer 'A' and cannot pass the pending check again. For a verified
                        // request, this runs after Apply.
                        Command(connection, transaction, @"UPDATE ClientModificationRequest SET CSTATUS = @p1, CCHECKER = @p2, DCHECKEDDATE = CURRENT_DATE
                            WHERE NTRANSACTIONNO = @p0", new object[] { (int)decision.Key, decision.Value, CurModUser.LoginName }).ExecuteNonQuery();
                    }
                    // Example: a file with three V lines and one R line returns "993 request(s)
                    // verified, 1 rejected."
                    return string.Format("99{0} request(s) verified, {1} rejected.", decisions.Count(d => d.Value == "V"), decisions.Count(d => d.Value == "R"));
                });
            }
            catch (PostgresException ex)
            {
                // MessageText is the server's error text, appended after code 05.
                return "05Modification requests not saved: " + ex.MessageText;
            }
        }

        /// <summary>
        /// Copies a request to the client master; its POA rows add or end the client's POA links
        /// (the client's POA flag follows them) and its coparcener rows, when it has any, replace
        /// the client's coparceners.
        /// </summary>
        private void Apply(NpgsqlConnection connection, NpgsqlTransaction transaction, int vTransactionNo)
        {
            // Pairs are read two at a time: for i = 0, the entry is "CSTANDINGINSTRUCTION =
            // R.CSTANDINGINSTRUCTION". Each SameFields name becomes, for example, "CUPIID =
            // R.CUPIID". ClientMasterFields must therefore keep an even length; with an odd length
            // the integer division drops the last entry. The C. references in the COALESCE entries
            // read the client's values from before this update.
            IEnumerable<string> sets = Enumerable.Range(0, ClientMasterFields.Length / 2).Select(i => ClientMasterFields[2 * i] + " = " + ClientMasterFields[2 * i + 1])
                .Concat(SameFields.Select(f => f + " = R." + f));
            // The request is joined to its client by firm and BOID. RETURNING hands back the
            // updated client's BOID, which ExecuteScalar reads from the first row for the POA flag
            // call.
            string boid = Convert.ToString(Command(connection, transaction, string.Format(@"UPDATE ClientMaster C SET {0}, CMODIFIEDBY = @p1, DMODIFIEDDATE = CURRENT_DATE
                FROM ClientModificationRequest R WHERE R.NTRANSACTIONNO = @p0 AND C.NFIRMNUMBER = R.NFIRMNUMBER AND C.CCLIENTBOID = R.CCLIENTBOID RETURNING C.CCLIENTBOID",
                string.Join(", ", sets)), new object[] { vTransactionNo, CurModUser.LoginName }).ExecuteScalar());

            // Each POA row of the request is upserted on (BOID, holder flag, POA id). An 'A' row
            // defaults its creation date to today and a 'D' row defaults its deactivation date to
            // today. When the link already exists, a null type or status and an already-set
            // creation date keep their stored values. The request's maker and the current user are
            // recorded as maker and checker.
            Command(connection, transaction, @"INSERT INTO POADetails (CCLIENTBOID, CHOLDERFLAG, CPOAID, CADDDELFLAG, CPOATYPE, CPOASTATUS, DCREATIONDATE,
                DDEACTIVATIONDATE, CMAKER, CCHECKER)
                SELECT R.CCLIENTBOID, P.CHOLDERFLAG, P.CPOAID, P.CADDDELFLAG, P.CPOATYPE, P.CPOASTATUS,
                CASE WHEN P.CADDDELFLAG = 'A' THEN COALESCE(P.DCREATIONDATE, CURRENT_DATE) ELSE P.DCREATIONDATE END,
                CASE WHEN P.CADDDELFLAG = 'D' THEN COALESCE(P.DDEACTIVATIONDATE, CURRENT_DATE) ELSE P.DDEACTIVATIONDATE END, R.CMAKER, @p1
                FROM ClientModificationPOA P JOIN ClientModificationRequest R ON R.NTRANSACTIONNO = P.NTRANSACTIONNO WHERE P.NTRANSACTIONNO = @p0
                ON CONFLICT (CCLIENTBOID, CHOLDERFLAG, CPOAID) DO UPDATE SET CADDDELFLAG = EXCLUDED.CADDDELFLAG,
                CPOATYPE = COALESCE(EXCLUDED.CPOATYPE, POADetails.CPOATYPE), CPOASTATUS = COALESCE(EXCLUDED.CPOASTATUS, POADetails.CPOASTATUS),
                DCREATIONDATE = COALESCE(POADetails.DCREATIONDATE, EXCLUDED.DCREATIONDATE), DDEACTIVATIONDATE = EXCLUDED.DDEACTIVATIONDATE,
                CMAKER = EXCLUDED.CMAKER, CCHECKER = EXCLUDED.CCHECKER", new object[] { vTransactionNo, CurModUser.LoginName }).ExecuteNonQuery();
            // This call must follow the upsert, in the same transaction, so the flag is set from
            // the links just written.
            DataAccessLayer.Masters.POA.dalPOAVerifyUnverify.SetPOAFlag(connection, transaction, CurModUser.FirmNumber, boid);

            // The client's coparceners are deleted only when the request carries at least one
            // coparcener row, so a request without any leaves the existing set untouched.
            Command(connection, transaction, @"DELETE FROM CoparcenerMaster C USING ClientModificationRequest R WHERE R.NTRANSACTIONNO = @p0
                AND C.NFIRMNUMBER = R.NFIRMNUMBER AND C.CCLIENTBOID = R.CCLIENTBOID
                AND EXISTS (SELECT 1 FROM ClientModificationCoparcener M WHERE M.NTRANSACTIONNO = @p0)", new object[] { vTransactionNo }).ExecuteNonQuery();
            // The new set is every request row not marked 'D', with a null mark counted as 'A'.
            // Example: rows A for member 1 and D for member 2 leave only member 1, because the old
            // set was deleted as a whole.
            Command(connection, transaction, @"INSERT INTO CoparcenerMaster (NFIRMNUMBER, CCLIENTBOID, NCOPARCENERMEMBERID, CADDITIONDELETION, CCOPARCENERORMEMBERNAME,
                CRELATIONWITHKARTA, NCOPARCENERORMEMBER, NGENDER, DDATEOFBIRTH, CAPPOINTASKARTA, CCHANGEOFKARTAREASON, CFATHERSNAMEOFKARTA, CPANOFKARTA, NAADHAAROFKARTA)
                SELECT R.NFIRMNUMBER, R.CCLIENTBOID, M.NCOPARCENERMEMBERID, M.CADDITIONDELETION, M.CCOPARCENERORMEMBERNAME, M.CRELATIONWITHKARTA,
                M.NCOPARCENERORMEMBER, M.NGENDER, M.DDATEOFBIRTH, M.CAPPOINTASKARTA, M.CCHANGEOFKARTAREASON, M.CFATHERSNAMEOFKARTA, M.CPANOFKARTA, M.NAADHAAROFKARTA
                FROM ClientModificationCoparcener M JOIN ClientModificationRequest R ON R.NTRANSACTIONNO = M.NTRANSACTIONNO
                WHERE M.NTRANSACTIONNO = @p0 AND COALESCE(M.CADDITIONDELETION, 'A') <> 'D'", new object[] { vTransactionNo }).ExecuteNonQuery();
        }
    }
}
