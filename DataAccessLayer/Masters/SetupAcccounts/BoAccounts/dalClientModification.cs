/*
 * Maker side of client modification requests for the user's firm. The lookups fill the screen:
 * request lists through one shared filter, reason codes, the client's current master data, and,
 * per mode, either the client's live POA links and coparceners or the rows saved with pending
 * requests. ConfigClientModification writes the request header from the name/value pairs built by
 * RequestFields, and replaces its POA and coparcener rows in one transaction. The small converters
 * at the end turn screen labels and zeros into the stored codes and nulls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.Masters;
using Model.Masters.SetupAccounts.BoAccounts;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Masters.SetupAcccounts.BoAccounts
{
    /// <summary>
    /// Client modification requests (maker side). A request number of 0 and a blank BOID select
    /// every request of the status.
    /// </summary>
    public class dalClientModification : dalBase
    {
        public dalClientModification(modUsers oUser) : base(oUser) { }

        private const string RequestFilter = @" FROM ClientModificationRequest R WHERE R.NFIRMNUMBER = @p0 AND R.CSTATUS = @p1
            AND (@p2 = '' OR R.CCLIENTBOID = @p2) AND (@p3 = 0 OR R.CREFERENCENO = CAST(@p3 AS TEXT))";

        /// <summary>
        /// Every request in status A, the status the save treats as pending, with no BOID or number
        /// filter.
        /// </summary>
        public DataTable GetClientModifyList()
        {
            return GetDataTable("ClientModificationRequest", "SELECT R.CCLIENTBOID, R.CREFERENCENO" + RequestFilter + " ORDER BY R.NTRANSACTIONNO",
                CurModUser.FirmNumber, "A", string.Empty, 0);
        }

        /// <summary>
        /// A blank BOID after trimming, or request number 0, widens the match. Giving both narrows
        /// it to one client's request with that number.
        /// </summary>
        public DataTable GetClientModifyAccID(string vClientBOID, int vRequestNo, string vStatus)
        {
            return GetDataTable("ClientModificationRequest", "SELECT R.CCLIENTBOID, R.CREFERENCENO" + RequestFilter + " ORDER BY R.NTRANSACTIONNO",
                CurModUser.FirmNumber, vStatus, (vClientBOID ?? string.Empty).Trim(), vRequestNo);
        }

        /// <summary>
        /// Same filter with every request column, so callers get the full header to fill the edit
        /// screen.
        /// </summary>
        public DataTable GetClientModification(int vRequestNo, string vClientBOID, string vStatus)
        {
            return GetDataTable("ClientModificationRequest", "SELECT R.*" + RequestFilter + " ORDER BY R.NTRANSACTIONNO",
                CurModUser.FirmNumber, vStatus, (vClientBOID ?? string.Empty).Trim(), vRequestNo);
        }

        /// <summary>
        /// Reason codes of the given type. The next two methods fix the type to NC and KC.
        /// </summary>
        public DataTable GetClosureReasonType(string vReasonType)
        {
            return GetDataTable("ReasonMaster", "SELECT CREASONTYPE, NREASONCODE, CREASONDESCRIPTION FROM ReasonMaster WHERE CREASONTYPE = @p0 ORDER BY NREASONCODE", vReasonType);
        }

        public DataTable GetNameChangeReasonCode()
        {
            return GetDataTable("ReasonMaster", "SELECT NREASONCODE, CREASONDESCRIPTION FROM ReasonMaster WHERE CREASONTYPE = 'NC' ORDER BY NREASONCODE");
        }

        public DataTable GetChangeOfKartaReason()
        {
            return GetDataTable("ReasonMaster", "SELECT NREASONCODE, CREASONDESCRIPTION FROM ReasonMaster WHERE CREASONTYPE = 'KC' ORDER BY NREASONCODE");
        }

        /// <summary>
        /// The client's current data, under the client master's names; the two dates the screen
        /// reads as text come as dd/MM/yyyy.
        /// </summary>
        public DataTable GetClientModificationOnAdd(string vClientBOID)
        {
            // DDATEOFBIRTH is DNOMINEEMINORDOB as text, and CRBIAPPROVALDATE is DRBIAPPROVALDATE
            // as text.
            DataTable dt = GetDataTable("ClientMaster", @"SELECT C.*, TO_CHAR(C.DNOMINEEMINORDOB, 'DD/MM/YYYY') AS DDATEOFBIRTH,
                TO_CHAR(C.DRBIAPPROVALDATE, 'DD/MM/YYYY') AS CRBIAPPROVALDATE FROM ClientMaster C WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = @p1",
                CurModUser.FirmNumber, vClientBOID);
            // The date column is dropped and its text copy takes its name, so callers reading
            // DRBIAPPROVALDATE get a dd/MM/yyyy string. The removal must come first, because
            // renaming onto a name still in the table throws.
            dt.Columns.Remove("DRBIAPPROVALDATE");
            dt.Columns["CRBIAPPROVALDATE"].ColumnName = "DRBIAPPROVALDATE";
            return dt;
        }

        /// <summary>
        /// "Edit": the POA rows of the client's pending requests (key NTRANSACTIONNO); "Add": the
        /// client's current POA links (key CCLIENTBOID).
        /// </summary>
        public DataTable GetClientModificationPOA(string vClientBOID, string vMode, int vTransactionNo)
        {
            // Add mode reads the live links. A null flag counts as A, and removed (D) links are
            // left out. The LEFT JOIN keeps links that have no POA master row, with a null name.
            // There is no firm filter here.
            if (vMode == "Add")
                return GetDataTable("POADetails", @"SELECT D.CCLIENTBOID, D.CHOLDERFLAG, COALESCE(D.CADDDELFLAG, 'A') AS CADDDELFLAG, D.CPOATYPE, D.CPOAID, M.CPOANAME,
                    D.CPOASTATUS, D.DCREATIONDATE, D.DDEACTIVATIONDATE FROM POADetails D LEFT JOIN POAMaster M ON M.CPOAID = D.CPOAID
                    WHERE D.CCLIENTBOID = @p0 AND COALESCE(D.CADDDELFLAG, 'A') <> 'D' ORDER BY D.CHOLDERFLAG, D.CPOAID", vClientBOID);
            // Any mode other than Add reads rows saved with the client's pending requests.
            // Transaction number 0 returns the rows of all of them, ordered by request so callers
            // can group them.
            return GetDataTable("ClientModificationPOA", @"SELECT P.NTRANSACTIONNO, P.CHOLDERFLAG, P.CADDDELFLAG, P.CPOATYPE, P.CPOAID, M.CPOANAME, P.CPOASTATUS,
                P.DCREATIONDATE, P.DDEACTIVATIONDATE FROM ClientModificationPOA P JOIN ClientModificationRequest R ON R.NTRANSACTIONNO = P.NTRANSACTIONNO
                LEFT JOIN POAMaster M ON M.CPOAID = P.CPOAID
                WHERE R.NFIRMNUMBER = @p0 AND R.CCLIENTBOID = @p1 AND R.CSTATUS = 'A' AND (@p2 = 0 OR P.NTRANSACTIONNO = @p2)
                ORDER BY P.NTRANSACTIONNO, P.CHOLDERFLAG, P.CPOAID", CurModUser.FirmNumber, vClientBOID, vTransactionNo);
        }

        /// <summary>
        /// The POA rows of every request of the status.
        /// </summary>
        public DataTable GetClientModificationPOALink(string vStatus)
        {
            // Spans all clients of the firm. CCLIENTBOID is taken from the request header so each
            // row can be tied to its client.
            return GetDataTable("ClientModificationPOA", @"SELECT P.NTRANSACTIONNO, R.CCLIENTBOID, P.CHOLDERFLAG, P.CADDDELFLAG, P.CPOATYPE, P.CPOAID, M.CPOANAME,
                P.CPOASTATUS, P.DCREATIONDATE, P.DDEACTIVATIONDATE FROM ClientModificationPOA P JOIN ClientModificationRequest R ON R.NTRANSACTIONNO = P.NTRANSACTIONNO
                LEFT JOIN POAMaster M ON M.CPOAID = P.CPOAID WHERE R.NFIRMNUMBER = @p0 AND R.CSTATUS = @p1
                ORDER BY P.NTRANSACTIONNO, P.CHOLDERFLAG, P.CPOAID", CurModUser.FirmNumber, vStatus);
        }

        /// <summary>
        /// "Edit": the coparcener rows of the client's pending requests (key NTRANSACTIONNO);
        /// "Add": the client's current coparceners and members (key CCLIENTBOID).
        /// </summary>
        public DataTable getCoparcenerData(string vClientBOID, string vMode, int vTransactionNo)
        {
            // Shared column list, so both modes return the same member columns and differ only in
            // the key column placed before them.
            const string Columns = @"C.NCOPARCENERMEMBERID, C.CADDITIONDELETION, C.CCOPARCENERORMEMBERNAME, C.CRELATIONWITHKARTA, C.NCOPARCENERORMEMBER,
                C.NGENDER, C.DDATEOFBIRTH, C.CAPPOINTASKARTA, C.CCHANGEOFKARTAREASON, C.CFATHERSNAMEOFKARTA, C.CPANOFKARTA, C.NAADHAAROFKARTA";
            // Add reads the client's live coparcener master in this firm.
            if (vMode == "Add")
                return GetDataTable("CoparcenerMaster", "SELECT C.CCLIENTBOID, " + Columns + @" FROM CoparcenerMaster C
                    WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = @p1 ORDER BY C.NCOPARCENERMEMBERID", CurModUser.FirmNumber, vClientBOID);
            // Otherwise it reads the rows saved with the client's pending requests; 0 means all of
            // them.
            return GetDataTable("ClientModificationCoparcener", "SELECT C.NTRANSACTIONNO, " + Columns + @" FROM ClientModificationCoparcener C
                JOIN ClientModificationRequest R ON R.NTRANSACTIONNO = C.NTRANSACTIONNO
                WHERE R.NFIRMNUMBER = @p0 AND R.CCLIENTBOID = @p1 AND R.CSTATUS = 'A' AND (@p2 = 0 OR C.NTRANSACTIONNO = @p2)
                ORDER BY C.NTRANSACTIONNO, C.NCOPARCENERMEMBERID", CurModUser.FirmNumber, vClientBOID, vTransactionNo);
        }

        /// <summary>
        /// Adds the request (NTRANSACTIONNO 0) or edits a pending one, with its POA and coparcener
        /// rows, in one transaction. The request no. must be unique among pending requests.
        /// </summary>
        public string ConfigClientModification(modClientModofication m)
        {
            // Checked before any database work. The number is trimmed at every later use.
            if (string.IsNullOrWhiteSpace(m.CREFERENCENO))
                return "04Request No. is required.";
            // Only PostgresException is turned into a message; any other exception still reaches
            // the caller.
            try
            {
                return InTransaction((connection, transaction) =>
                {
                    // Also supplies the branch code used when the model leaves CBRCODE blank.
                    DataTable client = GetDataTable(connection, transaction, "ClientMaster",
                        "SELECT CBRANCHCODE FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1", CurModUser.FirmNumber, m.CCLIENTBOID);
                    if (client.Rows.Count == 0)
                        return string.Format("03Client {0} not found.", m.CCLIENTBOID);
                    // Leaving out the request's own transaction number lets an edit keep its
                    // number. Only pending (A) requests count, so numbers held by requests in
                    // other statuses don't block.
                    object duplicate = Command(connection, transaction, @"SELECT COUNT(*) FROM ClientModificationRequest WHERE NFIRMNUMBER = @p0
                        AND CSTATUS = 'A' AND CREFERENCENO = @p1 AND NTRANSACTIONNO <> @p2", new object[] { CurModUser.FirmNumber, m.CREFERENCENO.Trim(), m.NTRANSACTIONNO }).ExecuteScalar();
                    if (Convert.ToInt64(duplicate) > 0)
                        return string.Format("01Request No. {0} already exists.", m.CREFERENCENO.Trim());

                    // fields alternates column name and value: even indexes hold names, odd
                    // indexes hold values.
                    object[] fields = RequestFields(m, string.IsNullOrWhiteSpace(m.CBRCODE) ? Convert.ToString(client.Rows[0]["CBRANCHCODE"]) : m.CBRCODE);
                    // For example, {CREFERENCENO, R7, CCLIENTBOID, B1} gives names [CREFERENCENO,
                    // CCLIENTBOID] and values [R7, B1].
                    string[] names = Enumerable.Range(0, fields.Length / 2).Select(i => (string)fields[2 * i]).ToArray();
                    List<object> values = Enumerable.Range(0, fields.Length / 2).Select(i => fields[2 * i + 1]).ToList();
                    // 0 means a new request. The insert's RETURNING supplies the number that the
                    // child rows need.
                    long transactionNo = m.NTRANSACTIONNO;
                    if (transactionNo == 0)
                    {
                        // The firm goes first so it is @p0, and the fields take @p1 onward,
                        // matching the placeholder list built below.
                        values.Insert(0, CurModUser.FirmNumber);
                        // With three fields A, B and C the statement reads (NFIRMNUMBER, A, B, C)
                        // VALUES (@p0, @p1, @p2, @p3).
                        transactionNo = Convert.ToInt64(Command(connection, transaction, string.Format(
                            "INSERT INTO ClientModificationRequest (NFIRMNUMBER, {0}) VALUES (@p0, {1}) RETURNING NTRANSACTIONNO",
                            string.Join(", ", names), string.Join(", ", names.Select((n, i) => "@p" + (i + 1)))), values.ToArray()).ExecuteScalar());
                    }
                    else
                    {
                        // Here the fields keep @p0 up to @p(N-1), and the firm and number are
                        // appended. With three fields, the firm is @p3 and the transaction number
                        // @p4.
                        values.Add(CurModUser.FirmNumber);
                        values.Add(transactionNo);
                        int updated = Command(connection, transaction, string.Format(
                            "UPDATE ClientModificationRequest SET {0} WHERE NFIRMNUMBER = @p{1} AND NTRANSACTIONNO = @p{2} AND CSTATUS = 'A'",
                            string.Join(", ", names.Select((n, i) => n + " = @p" + i)), names.Length, names.Length + 1), values.ToArray()).ExecuteNonQuery();
                        // No row updated means the number is not a pending request of this firm,
                        // for example one in another status.
                        if (updated == 0)
                            return string.Format("02Pending modification request {0} not found.", transactionNo);
                        // Child rows are replaced as a whole. The old rows are deleted and the
                        // model's lists are inserted again below, so a row left out of the list is
                        // gone after the edit.
                        ExecuteNonQuery(connection, transaction, "DELETE FROM ClientModificationPOA WHERE NTRANSACTIONNO = @p0", transactionNo);
                        ExecuteNonQuery(connection, transaction, "DELETE FROM ClientModificationCoparcener WHERE NTRANSACTIONNO = @p0", transactionNo);
                    }

                    // A null list saves no POA rows. Labels become codes: holder '02-Second
                    // Holder' gives S, flag 'Delete' gives D, a blank flag gives A and a blank
                    // type gives null.
                    foreach (modPOADetails poa in m.clientPOA ?? new List<modPOADetails>())
                        Command(connection, transaction, @"INSERT INTO ClientModificationPOA (NTRANSACTIONNO, CHOLDERFLAG, CPOAID, CADDDELFLAG, CPOATYPE, CPOASTATUS,
                            DCREATIONDATE, DDEACTIVATIONDATE) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                            new object[] { transactionNo, HolderFlag(poa.CHOLDERFLAG), poa.CPOAID, FirstLetter(poa.CADDDELFLAG, "A"), FirstLetter(poa.CPOATYPE, null),
                                poa.CPOASTATUS, poa.DCREATIONDATE, poa.DDEACTIVATIONDATE }).ExecuteNonQuery();

                    // Members without an id of their own are numbered on from the last id used.
                    // For example, ids 0, 5, 0 become 1, 5, 6.
                    int memberId = 0;
                    foreach (modCoparcenerMaster member in m.clientCoparcener ?? new List<modCoparcenerMaster>())
                    {
                        memberId = member.NCOPARCENERMEMBERID > 0 ? member.NCOPARCENERMEMBERID : memberId + 1;
                        // Member kind and gender are stored as 1 or 2. '1' or the label, in any
                        // case, gives 1; anything else, blank included, gives 2. The karta flag
                        // becomes Y or N, and a zero change-of-karta reason becomes null.
                        Command(connection, transaction, @"INSERT INTO ClientModificationCoparcener (NTRANSACTIONNO, NCOPARCENERMEMBERID, CADDITIONDELETION,
                            CCOPARCENERORMEMBERNAME, CRELATIONWITHKARTA, NCOPARCENERORMEMBER, NGENDER, DDATEOFBIRTH, CAPPOINTASKARTA, CCHANGEOFKARTAREASON,
                            CFATHERSNAMEOFKARTA, CPANOFKARTA, NAADHAAROFKARTA) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12)",
                            new object[] { transactionNo, memberId, FirstLetter(member.CADDITIONDELETION, "A"), member.CCOPARCENERORMEMBERNAME, member.CRELATIONWITHKARTA,
                                (short)(Code(member.NCOPARCENERORMEMBER, "Coparcener") ? 1 : 2), (short)(Code(member.NGENDER, "Male") ? 1 : 2), member.DDATEOFBIRTH,
                                member.CAPPOINTASKARTA ? "Y" : "N", NullIfZero(member.CCHANGEOFKARTAREASON), member.CFATHERSNAMEOFKARTA, member.CPANOFKARTA,
                                member.NAADHAAROFKARTA }).ExecuteNonQuery();
                    }
                    // The 99 prefix marks success, as in the other saves here. Codes 01 to 05 mark
                    // the failures.
                    return string.Format("99Client modification request {0} saved.", m.CREFERENCENO.Trim());
                });
            }
            catch (PostgresException ex)
            {
                // The database's own message text follows code 05, whichever statement above
                // raised it.
                return "05Client modification request not saved: " + ex.MessageText;
            }
        }

        /// <summary>
        /// Request column and value pairs, the model's names turned into the request table's.
        /// </summary>
        private object[] RequestFields(modClientModofication m, string vBranchCode)
        {
            // Each pair is one request column. Add a name and its value together, since a lone
            // entry shifts every later name onto the wrong value. CMAKER, DENTRYDATE and
            // CENTRYTIME are stamped on every save, edits included. An unset document date
            // (MinValue) becomes null, occupation code and bank account type are kept only above
            // zero, and NFLAGFORSHAREPERCENTAGE turns Y/N into 1/0.
            return new object[]
            {
                "CREFERENCENO", m.CREFERENCENO.Trim(), "CCLIENTBOID", m.CCLIENTBOID, "BRCODE", vBranchCode, "CMAKER", CurModUser.LoginName,
                "DENTRYDATE", DateTime.Today, "CENTRYTIME", DateTime.Now.ToString("HH:mm:ss"),
                "DDOCUMENTRECEIVEDDATE", m.DDOCUMENTRECEIVEDDATE == DateTime.MinValue ? (object)null : m.DDOCUMENTRECEIVEDDATE,
                "CALTERNATEEMAILID", m.ClientAltEmailID, "CCLMODIFICATIONCLOSUREREASON", m.CLMODIFICATIONCLOSUREREASON, "CCLIENTCLOSUREREASON", m.CCLIENTCLOSUREREASON,
                "CNAMECHANGEREASONFIRSTHOLDER", NullIfZero(m.CNAMECHANGERREASONFIRSTHOLDER), "CNAMECHANGEREASONSECONDHOLDER", NullIfZero(m.CNAMECHANGERREASONSECONDHOLDER),
                "CNAMECHANGEREASONTHIRDHOLDER", NullIfZero(m.CNAMECHANGERREASONTHIRDHOLDER),
                "CSTANDINGINSTRUCTION", m.CSTANDINGINSTRUCTION, "CCLIENTSHORTNAME", m.CCLIENTSHORTNAME,
                "COCCUPATIONCODE", m.COCCUPATIONCODE > 0 ? m.COCCUPATIONCODE.ToString() : null, "CCLIENTNAME", m.CCLIENTNAME,
                "CCLIENTFATHERHUSBANDNAME", m.CCLIENTFATHERHUSBANDNAME, "CCLIENTPAN", m.CCLIENTPAN, "DCLIENTDOB", m.DCLIENTDOB,
                "CCLIENTADDINDICATOR", m.CCLIENTADDINDICATOR, "CCLIENTADDRESS1", m.CCLIENTADDRESS1, "CCLIENTADDRESS2", m.CCLIENTADDRESS2,
                "CCLIENTADDRESS3", m.CCLIENTADDRESS3, "CCLIENTADDRESS4", m.CCLIENTADDRESS4, "CCLIENTPINCODE", m.CCLIENTPINCODE,
                "CCLIENTPHONENO", m.CCLIENTPHONENO, "CCLIENTFAXNO", m.CCLIENTFAXNO, "CCLIENTFORCORADDRESS1", m.CCLIENTFORCORADDRESS1,
                "CCLIENTFORCORADDRESS2", m.CCLIENTFORCORADDRESS2, "CCLIENTFORCORADDRESS3", m.CCLIENTFORCORADDRESS3, "CCLIENTFORCORADDRESS4", m.CCLIENTFORCORADDRESS4,
                "CCLIENTFORCORPINCODE", m.CCLIENTFORCORPINCODE, "CCLIENTFORCORPHONENO", m.CCLIENTFORCORPHONENO, "CCLIENTFORCORFAXNO", m.CCLIENTFORCORFAXNO,
                "CCLIENTEMAILID", m.CCLIENTEMAILID, "CCLIENTMOBILENO", m.CCLIENTMOBILENO, "CCLIENTSMS", m.CCLIENTSMS, "CCLIENTAUTHFLAG", m.CCLIENTAUTHFLAG,
                "CCLIENTPANFLAG", m.CCLIENTPANFLAG, "CCLIENTNONOMINATIONFLAG", m.CCLIENTNONOMINATIONFLAG, "CCLIENTCOMMODITYFLAG", m.CCLIENTCOMMODITYFLAG,
                "CFIRSTHOLDERAADHAAR", m.CAADHAARCARD,
                "CSECONDHOLDERNAME", m.CSECONDHOLDERNAME, "CSECONDHOLDERFATHERHUSBANDNAME", m.CSECONDHOLDERFATHERHUSBANDNAME, "CSECONDHOLDERPAN", m.CSECONDHOLDERPAN,
                "CSECONDHOLDEREMAILID", m.CSECONDHOLDEREMAILID, "CSECONDHOLDERMOBILENO", m.CSECONDHOLDERMOBILENO, "CSECONDHOLDERSMS", m.CSECONDHOLDERSMS,
                "CSECONDHOLDERAUTHFLAG", m.CSECONDHOLDERAUTHFLAG, "CSECONDHOLDERAADHAAR", m.CSHAADHAARCARD,
                "CTHIRDHOLDERNAME", m.CTHIRDHOLDERNAME, "CTHIRDHOLDERFATHERHUSBANDNAME", m.CTHIRDHOLDERFATHERHUSBANDNAME, "CTHIRDHOLDERPAN", m.CTHIRDHOLDERPAN,
                "CTHIRDHOLDEREMAILID", m.CTHIRDHOLDEREMAILID, "CTHIRDHOLDERMOBILENO", m.CTHIRDHOLDERMOBILENO, "CTHIRDHOLDERSMS", m.CTHIRDHOLDERSMS,
                "CTHIRDHOLDERAUTHFLAG", m.CTHIRDHOLDERAUTHFLAG, "CTHIRDHOLDERPANFLAG", m.CTHIRDHOLDERPANFLAG, "CTHIRDHOLDERAADHAAR", m.CTHAADHAARCARD,
                "CBANKACCOUNTNO", m.CBANKACCOUNTNO, "CBANKACCOUNTTYPE", m.CBANKACCOUNTTYPE > 0 ? (object)(short)m.CBANKACCOUNTTYPE : null, "CBANKNAME", m.CBANKNAME,
                "CIFSC", m.CIFSC, "CRBIREFNO", m.CRBIREFNO, "CRBIAPPDATE", m.CRBIAPPDATE, "CSEBIREGNO", m.CSEBIREGNO, "CTAXDEDCSTATUS", m.CTAXDEDCSTATUS,
                "CMICRCODE", m.CMICRCODE, "CBANKADDRESS1", m.CBANKADDRESS1, "CBANKADDRESS2", m.CBANKADDRESS2, "CBANKADDRESS3", m.CBANKADDRESS3,
                "CBANKADDRESS4", m.CBANKADDRESS4, "CBANKPINCODE", m.CBANKPINCODE,
                "CNOMINEEGUARDIANINDICATOR", m.CNOMINEEGUARDIANINDICATOR, "CNOMINEEGUARDIANNAME", m.CNOMINEEGUARDIANNAME, "CMINORNOMINEEINDICATOR", m.CMINORNOMINEEINDICATOR,
                "CMINORNOMINEEGUARDIANNAME", m.CMINORNOMINEEGUARDIANNAME, "CMINORNOMINEEDOB", m.CMINORNOMINEEDOB, "CNOMINEEADDRESS1", m.CNOMINEEADDRESS1,
                "CNOMINEEADDRESS2", m.CNOMINEEADDRESS2, "CNOMINEEADDRESS3", m.CNOMINEEADDRESS3, "CNOMINEEADDRESS4", m.CNOMINEEADDRESS4,
                "CNOMINEEPINCODE", m.CNOMINEEPINCODE, "CMINORNOMINEEGUARDIANADD1", m.CMINORNOMINEEGUARDIANADD1, "CMINORNOMINEEGUARDIANADD2", m.CMINORNOMINEEGUARDIANADD2,
                "CMINORNOMINEEGUARDIANADD3", m.CMINORNOMINEEGUARDIANADD3, "CMINORNOMINEEGUARDIANADD4", m.CMINORNOMINEEGUARDIANADD4,
                "CMINORNOMINEEGUARDIANPINCODE", m.CMINORNOMINEEGUARDIANPINCODE,
                "NFLAGFORSHAREPERCENTAGE", YesNo(m.CSHAREEQUALITY) == null ? (object)null : int.Parse(YesNo(m.CSHAREEQUALITY)),
                "C1STNOMINEESHAREPERCENTAGE", Text(m.NNOMINEESHARE), "C1STNOMINEEAADHAARID", m.CNAADHAARCARD, "C1STNOMINEEPAN", m.CFHNITPANNUMBER,
                "N1STNOMINEENMOBILENO", NullIfZero(m.CFHNMOBILENO), "C1STNOMINEENTELNO", m.CFHNTELEPHONENO, "C1STNOMINEENEMAILID", m.CFHNEMAIL,
                "N1STGUARDIANMOBILENO", NullIfZero(m.CGUARDIANMOBNO), "C1STGUARDIANTELNO", m.CGUARDIANTELNO, "C1STGUARDIANEMAILID", m.CGUARDIANEMAIL,
                "C2NDNOMINEENAME", m.CSHNOMINEENAME, "C2NDMINORNOMINEEGUARDIANNAME", m.CSHGUARDIANNAME, "DDOB2NDMINORNOMINEE", m.DSNOMINEEMINORDOB,
                "N2NDNOMINEEGUARDIANSAME1ST", YesNo(m.ISSHSAMEASFIRSTNOMINEE), "C2NDNOMINEESHAREPERCENTAGE", Text(m.NSNOMINEESHARE),
                "C2NDNOMINEEAADHAARID", m.CSHNAADHAARCARD, "C2NDNOMINEEPAN", m.CSHNITPANNUMBER, "C2NDNOMINEEADDRESS1", m.CSHNOMINEEADDRESS1,
                "C2NDNOMINEEADDRESS2", m.CSHNOMINEEADDRESS2, "C2NDNOMINEEADDRESS3", m.CSHNOMINEEADDRESS3, "C2NDNOMINEEADDRESS4", m.CSHNOMINEEADDRESS4,
                "C2NDNOMINEEPINCODE", m.CSHNOMINEEPINCODE, "N2NDNOMINEENMOBILENO", NullIfZero(m.CSHNMOBILENO), "C2NDNOMINEENTELNO", m.CSHNTELEPHONENO,
                "C2NDNOMINEENEMAILID", m.CSHNEMAIL, "C2NDGUARDIANADDRESS1", m.CSHGUARDIANADDRESS1, "C2NDGUARDIANADDRESS2", m.CSHGUARDIANADDRESS2,
                "C2NDGUARDIANADDRESS3", m.CSHGUARDIANADDRESS3, "C2NDGUARDIANADDRESS4", m.CSHGUARDIANADDRESS4, "C2NDGUARDIANPINCODE", m.CSHGUARDIANPINCODE,
                "N2NDGUARDIANMOBILENO", NullIfZero(m.CSHGUARDIANMOBNO), "C2NDGUARDIANTELNO", m.CSHGUARDIANTELNO, "C2NDGUARDIANEMAILID", m.CSHGUARDIANEMAIL,
                "C3RDNOMINEENAME", m.CTHNOMINEENAME, "C3RDMINORNOMINEEGUARDIANNAME", m.CTHGUARDIANNAME, "DDOB3RDMINORNOMINEE", m.DTNOMINEEMINORDOB,
                "N3RDNOMINEEGUARDIANSAME1ST", YesNo(m.ISTHSAMEASFIRSTNOMINEE), "C3RDNOMINEESHAREPERCENTAGE", Text(m.NTNOMINEESHARE),
                "C3RDNOMINEEAADHAARID", m.CTHNAADHAARCARD, "C3RDNOMINEEPAN", m.CTHNITPANNUMBER, "C3RDNOMINEEADDRESS1", m.CTHNOMINEEADDRESS1,
                "C3RDNOMINEEADDRESS2", m.CTHNOMINEEADDRESS2, "C3RDNOMINEEADDRESS3", m.CTHNOMINEEADDRESS3, "C3RDNOMINEEADDRESS4", m.CTHNOMINEEADDRESS4,
                "C3RDNOMINEEPINCODE", m.CTHNOMINEEPINCODE, "N3RDNOMINEENMOBILENO", NullIfZero(m.CTHNMOBILENO), "C3RDNOMINEENTELNO", m.CTHNTELEPHONENO,
                "C3RDNOMINEENEMAILID", m.CTHNEMAIL, "C3RDGUARDIANADDRESS1", m.CTHGUARDIANADDRESS1, "C3RDGUARDIANADDRESS2", m.CTHGUARDIANADDRESS2,
                "C3RDGUARDIANADDRESS3", m.CTHGUARDIANADDRESS3, "C3RDGUARDIANADDRESS4", m.CTHGUARDIANADDRESS4, "C3RDGUARDIANPINCODE", m.CTHGUARDIANPINCODE,
                "N3RDGUARDIANMOBILENO", NullIfZero(m.CTHGUARDIANMOBNO), "C3RDGUARDIANTELNO", m.CTHGUARDIANTELNO, "C3RDGUARDIANEMAILID", m.CTHGUARDIANEMAIL,
                "C2NDALTEMAILID", m.CSHALTEMAILID, "C3RDALTEMAILID", m.CTHALTEMAILID, "CRGESS", m.CRGESS, "CBSDAFLAG", m.CBSDA, "CESTATEMENT", m.CESTATEMENT,
                "CRECEIVEANNUALREPORTS", m.CRECEIVEANNUALREPORTS, "CEMAILIDFAMILYFLAG", m.CEMAILIDFAMILYFLAG, "CMOBILENUMBERFAMILYFLAG", m.CMOBILENUMBERFAMILYFLAG,
                "CPROOFOFADDRESSSUBMITTED", m.CPROOFOFADDRESSSUBMITTED, "CPOSITIVECONFIRMATION", m.CPOSITIVECONFIRMATION, "CSARAL", m.CSARAL,
                "CSHRECEIVEANNUALREPORTS", m.CSHRECEIVEANNUALREPORTS, "DSHDOB", m.DSHDOB, "CSHEMAILIDFAMILYFLAG", m.CSHEMAILIDFAMILYFLAG,
                "CSHMOBILENUMBERFAMILYFLAG", m.CSHMOBILENUMBERFAMILYFLAG, "CTHRECEIVEANNUALREPORTS", m.CTHRECEIVEANNUALREPORTS, "DTHDOB", m.DTHDOB,
                "CTHEMAILIDFAMILYFLAG", m.CTHEMAILIDFAMILYFLAG, "CTHMOBILENUMBERFAMILYFLAG", m.CTHMOBILENUMBERFAMILYFLAG, "CCUSTODIALFLAG", m.CCUSTODIAL,
                "CAUTOPLEDGEINDICATOR", m.CAUTOPLEDGEINDICATOR, "CUPIID", m.CUPIID,
                "NNUMBEROFCOPARCENERSORMEMBERS", m.NNUMBEROFCOPARCENERSORMEMBERS > 0 ? (object)(int)m.NNUMBEROFCOPARCENERSORMEMBERS.Value : null,
                "NGENDEROFKARTA", NullIfZero(m.NGENDEROFKARTA), "NAADHAAROFKARTA", NullIfZero(m.NAADHAAROFKARTA), "NANCESTRALFLAG", NullIfZero(m.NANCESTRALFLAG),
                "DDATEOFFORMATION", m.DDATEOFFORMATION, "DDOBOFKARTA", m.DDOBOFKARTA, "CNAMEOFKARTA", m.CNAMEOFKARTA,
                "CFATHERSNAMEOFKARTA", m.CFATHERSNAMEOFKARTA, "CPANOFKARTA", m.CPANOFKARTA,
                "CAADHAARAUTHENTICATEDWITHUIDAI", m.CAADHAARAUTHENTICATEDWITHUIDAI, "CREASONFORNONUPDATIONOFAADHAAR", m.CREASONFORNONUPDATIONOFAADHAAR,
                "CSHAADHAARAUTHWITHUIDAI", m.CSHAADHAARAUTHWITHUIDAI, "CSHREASONFORNONUPOFAADHAAR", m.CSHREASONFORNONUPOFAADHAAR,
                "CTHAADHAARAUTHWITHUIDAI", m.CTHAADHAARAUTHWITHUIDAI, "CTHREASONFORNONUPOFAADHAAR", m.CTHREASONFORNONUPOFAADHAAR
            };
        }

        /// <summary>
        /// Null and zero both become null, so an unset mobile number is stored as null rather than
        /// 0.
        /// </summary>
        private static object NullIfZero(long? value) { return value.GetValueOrDefault() == 0 ? null : (object)value.Value; }

        /// <summary>
        /// Int overload for the reason codes and karta fields, with the same rule.
        /// </summary>
        private static object NullIfZero(int? value) { return value.GetValueOrDefault() == 0 ? null : (object)value.Value; }

        /// <summary>
        /// Null stays null, and 25 becomes '25' for the text share-percentage columns.
        /// </summary>
        private static string Text(int? value) { return value.HasValue ? value.Value.ToString() : null; }

        /// <summary>
        /// "Y"/"1" gives "1", "N"/"0" gives "0" (the screen shows Y/N, the tables keep 1/0).
        /// </summary>
        private static string YesNo(string value)
        {
            // Trimmed and upper-cased first, so ' y ' counts as Y.
            string v = (value ?? string.Empty).Trim().ToUpper();
            // Anything else, blank included, gives null. RequestFields then stores null instead of
            // parsing it.
            return v == "Y" || v == "1" ? "1" : v == "N" || v == "0" ? "0" : null;
        }

        /// <summary>
        /// The holder code of a holder flag or its label ("02-Second Holder" gives S).
        /// </summary>
        private static string HolderFlag(string value)
        {
            string v = (value ?? string.Empty).Trim();
            // Numbered labels are checked first. Otherwise the first letter is used, so 'Third
            // Holder' gives T and a blank gives F.
            return v.StartsWith("01") ? "F" : v.StartsWith("02") ? "S" : v.StartsWith("03") ? "T" : FirstLetter(v, "F");
        }

        /// <summary>
        /// The code of a flag or its label ("Addition" gives A, "Corporate" gives C).
        /// </summary>
        private static string FirstLetter(string value, string empty)
        {
            string v = (value ?? string.Empty).Trim();
            // A blank gives the caller's default, which may be null. 'delete' gives D.
            return v.Length == 0 ? empty : v.Substring(0, 1).ToUpper();
        }

        /// <summary>
        /// True when the value is '1' or equals the label in any case. The save uses it for the 1/2
        /// codes of coparcener rows.
        /// </summary>
        private static bool Code(string value, string label)
        {
            string v = (value ?? string.Empty).Trim();
            return v == "1" || v.Equals(label, StringComparison.OrdinalIgnoreCase);
        }
    }
}
