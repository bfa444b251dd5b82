/*
 * Reads and saves demat request forms (DRFs) and their certificate lines. The read methods check
 * whether a DRF number is in use and look up the client and ISIN to show with it. They also list
 * one DRF or all of them. SetDematEntry validates the quantity and then, in one transaction,
 * inserts or edits the DematRequest row. It then writes the certificates again under that row's
 * NTRANSACTION. Security types are stored as codes: SecurityText turns them into names when
 * reading, and SecurityCode turns names back into codes when saving.
 */
using System;
using System.Data;
using Model.Transactions.Demat;
using Model.User;
using Npgsql;

namespace DataAccessLayer.Transactions.Demat
{
    /// <summary>
    /// Demat request forms (DematRequest) and their certificates (DematCertificate).
    /// CTYPEOFSECURITIES keeps the code (1 equity, 2 debentures, 3 bonds, 4 units, 5 others).
    /// </summary>
    public class dalDematEntry : dalBase
    {
        public dalDematEntry(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// An unknown code is shown as stored, since the ELSE branch returns the column itself.
        /// </summary>
        internal const string SecurityText = "CASE D.CTYPEOFSECURITIES WHEN '1' THEN 'Equity' WHEN '2' THEN 'Debentures' WHEN '3' THEN 'Bonds' WHEN '4' THEN 'Units' WHEN '5' THEN 'Others' ELSE D.CTYPEOFSECURITIES END";

        /// <summary>
        /// The match ignores case and surrounding spaces, so " bonds " gives "3". Any other text,
        /// including null, is returned unchanged rather than as a code.
        /// </summary>
        internal static string SecurityCode(string vText)
        {
            switch ((vText ?? string.Empty).Trim().ToUpper())
            {
                case "EQUITY": return "1";
                case "DEBENTURES": return "2";
                case "BONDS": return "3";
                case "UNITS": return "4";
                case "OTHERS": return "5";
                default: return vText;
            }
        }

        public DataTable getCheckDRFNumber(string vDRFNumber)
        {
            // A null status reads as 'A', the only status SetDematEntry lets an edit change.
            return GetDataTable("DematRequest", @"SELECT CDRFNUMBER, COALESCE(CSTATUSFLAG, 'A') AS CSTATUSFLAG FROM DematRequest
                WHERE NFIRMNUMBER = @p0 AND CDRFNUMBER = @p1", CurModUser.FirmNumber, (vDRFNumber ?? string.Empty).Trim());
        }

        public DataTable getClientHolderDetails(string vClientBoid)
        {
            return GetDataTable("ClientMaster", @"SELECT C.CCLIENTBOID, C.CSECONDHOLDERNAME, C.CTHIRDHOLDERNAME, S.CDPSTATUSDESCRIPTION
                FROM ClientMaster C LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = C.CCLIENTSTATUS
                WHERE C.NFIRMNUMBER = @p0 AND C.CCLIENTBOID = @p1", CurModUser.FirmNumber, (vClientBoid ?? string.Empty).Trim());
        }

        /// <summary>
        /// The ISIN with its security type and status; vSecurityType 0 takes any type.
        /// </summary>
        public DataTable getISINDetails(string vISINCode, int vSecurityType)
        {
            // Besides the type 0 case, an ISIN with no stored type matches any requested type.
            return GetDataTable("ISINMaster", @"SELECT I.CISINCODE, I.CCOMPANYNAME, COALESCE(T.CSECURITYDESCRIPTION, '') AS CSECURITYDESCRIPTION, I.NFACEVALUE,
                    I.CSECURITYSTATUS, S.CDPSTATUSDESCRIPTION, I.CISBANNED
                FROM ISINMaster I
                LEFT JOIN SecurityTypeMaster T ON T.NSECURITYMAINTYPE = I.NSECURITYTYPE AND T.NSECURITYSUBTYPE = I.NSECURITYSUBTYPE
                LEFT JOIN ClientStatusMaster S ON S.CDPSTATUS = I.CSECURITYSTATUS
                WHERE I.CISINCODE = @p0 AND (@p1 = 0 OR I.NSECURITYTYPE IS NULL OR I.NSECURITYTYPE = @p1)", (vISINCode ?? string.Empty).Trim(), vSecurityType);
        }

        /// <summary>
        /// With a DRF number, one row per certificate of that DRF; without, one row per DRF.
        /// </summary>
        public DataTable getDematDetails(string vDRFNumber)
        {
            // A null or blank DRF number switches to the list of every DRF.
            bool all = string.IsNullOrWhiteSpace(vDRFNumber);
            // @p2 true makes the certificate join's condition false and drops the DRF filter, so
            // each DRF gives one row with NSUBTRANSACTION 0. With a DRF, a request without
            // certificates still gives one row, whose certificate columns are null.
            return GetDataTable("DematRequest", @"SELECT D.NTRANSACTION, D.CDRFNUMBER, D.CDRNNUMBER, D.DENTRYDATE, " + SecurityText + @" AS CTYPEOFSECURITIES,
                    D.CCLIENTBOID, C.CCLIENTNAME, C.CSECONDHOLDERNAME, C.CTHIRDHOLDERNAME, D.CISINCODE, I.CCOMPANYNAME, D.CLOCKINSTATUS, D.NLOCKINCODE,
                    D.CLOCKINREMARKS, D.DLOCKINEXPIRYDATE, D.CCOURIERCODE, K.CCOURIERNAME, D.CINTERNALDOCUMENTID, D.DDISPATCHDATE,
                    COALESCE(X.NSUBTRANSACTION, 0) AS NSUBTRANSACTION, D.NTOTALQUANTITY, COALESCE(D.CSTATUSFLAG, 'A') AS CSTATUSFLAG, D.CMAKER, D.CCHECKER,
                    D.NNOOFCERTIFICATES, D.NENTRYMETHOD, D.CMFFOLIONUMBER, D.CNUMBEROFSOA, D.DDOCUMENTRECEIVEDDATE, D.CMUTUALFUNDINDICATOR,
                    D.CALLUNITSINDICATOR, X.NQUANTITY, X.CCERTIFICATENUMBER, X.CFOLIONUMBER, X.NSTARTDISTINCTIVENO, X.NENDDISTINCTIVENO
                FROM DematRequest D
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = D.NFIRMNUMBER AND C.CCLIENTBOID = D.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = D.CISINCODE
                LEFT JOIN CourierMaster K ON K.CCOURIERCODE = D.CCOURIERCODE
                LEFT JOIN DematCertificate X ON X.NTRANSACTION = D.NTRANSACTION AND NOT @p2
                WHERE D.NFIRMNUMBER = @p0 AND (@p2 OR D.CDRFNUMBER = @p1)
                ORDER BY D.NTRANSACTION, X.NSUBTRANSACTION", CurModUser.FirmNumber, (vDRFNumber ?? string.Empty).Trim(), all);
        }

        /// <summary>
        /// nTransaction 0 adds the DRF (its number used once), otherwise the entered DRF is
        /// edited; the certificates are written again from lstCertificate. Lock-in requests are
        /// of the LockIn form.
        /// </summary>
        public string SetDematEntry(modDematEntry vDematEntry)
        {
            // The DRF number is trimmed before use, so spaces alone count as missing.
            string drf = (vDematEntry.cDemtReqFormNo ?? string.Empty).Trim();
            if (drf.Length == 0)
                return "01DRF No is required.";
            // A request is lock-in if the lock box is ticked or its status is already "Y". This
            // decides CREQUESTTYPE and the status stored.
            string lockIn = vDematEntry.bLockSecurity || vDematEntry.cLockInStatus == "Y" ? "Y" : "N";
            double quantity = vDematEntry.nTotalQty ?? 0;
            // When certificates are given, their sum replaces nTotalQty. For example, certificates
            // of 100 and 50 store 150 whatever nTotalQty says.
            if (vDematEntry.lstCertificate != null && vDematEntry.lstCertificate.Count > 0)
            {
                quantity = 0;
                foreach (modDematCertificateDetails c in vDematEntry.lstCertificate)
                    quantity += c.nQunatity;
            }
            // A null nTotalQty with no certificates becomes 0 and is refused here.
            if (quantity <= 0)
                return "02Quantity must be greater than zero.";
            try
            {
                return InTransaction((c, t) =>
                {
                    // The array's positions are @p0 to @p24, shared by the insert and the update.
                    // The insert uses @p0 to @p23 and sets the status to 'A'. Only the update uses
                    // @p24, the transaction number. Default dates store today for the entry date
                    // and null for the dispatch and document dates. A "Y" mutual-fund flag is
                    // stored as "M", and all-units as "A".
                    object[] values = { CurModUser.FirmNumber, vDematEntry.CCLIENTBOID, vDematEntry.cIsinCode, drf, vDematEntry.cDRNNumber, SecurityCode(vDematEntry.SecurityType),
                        quantity, vDematEntry.lstCertificate != null && vDematEntry.lstCertificate.Count > 0 ? vDematEntry.lstCertificate.Count : vDematEntry.nNosCertificate,
                        vDematEntry.dDmtDate == default(DateTime) ? DateTime.Today : vDematEntry.dDmtDate.Date,
                        vDematEntry.dDispatchDate == default(DateTime) ? (object)null : vDematEntry.dDispatchDate.Date,
                        lockIn == "Y" ? "LockIn" : null, vDematEntry.dReleaseDate, CurModUser.LoginName, lockIn, vDematEntry.nLockCode, vDematEntry.cLockReason,
                        vDematEntry.cCourierCode, vDematEntry.cInternalID, vDematEntry.NENTRYMETHOD, vDematEntry.CmFolioNo, vDematEntry.CNoofSOA,
                        vDematEntry.DDocumentReceivedDate == default(DateTime) ? (object)null : vDematEntry.DDocumentReceivedDate.Date,
                        vDematEntry.CIsMutualFund == "Y" ? "M" : null, vDematEntry.CAllUnits == "Y" ? "A" : null, vDematEntry.nTransaction };
                    long tran;
                    // Transaction number 0 means a new request, and the database returns its new
                    // NTRANSACTION.
                    if (vDematEntry.nTransaction == 0)
                        tran = Convert.ToInt64(Command(c, t, @"INSERT INTO DematRequest (NFIRMNUMBER, CCLIENTBOID, CISINCODE, CDRFNUMBER, CDRNNUMBER, CTYPEOFSECURITIES,
                                NTOTALQUANTITY, NNOOFCERTIFICATES, DENTRYDATE, DDISPATCHDATE, CREQUESTTYPE, DLOCKINEXPIRYDATE, CMAKER, CLOCKINSTATUS, NLOCKINCODE,
                                CLOCKINREMARKS, CCOURIERCODE, CINTERNALDOCUMENTID, NENTRYMETHOD, CMFFOLIONUMBER, CNUMBEROFSOA, DDOCUMENTRECEIVEDDATE,
                                CMUTUALFUNDINDICATOR, CALLUNITSINDICATOR, CSTATUSFLAG)
                            VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22, @p23, 'A')
                            RETURNING NTRANSACTION", values).ExecuteScalar());
                    else
                    {
                        // Only a request still at status 'A' (or null) matches. Any other status
                        // makes RETURNING yield no row and ExecuteScalar return null. CMAKER is
                        // set to the current login on each edit.
                        object updated = Command(c, t, @"UPDATE DematRequest SET CCLIENTBOID = @p1, CISINCODE = @p2, CDRFNUMBER = @p3, CDRNNUMBER = @p4, CTYPEOFSECURITIES = @p5,
                                NTOTALQUANTITY = @p6, NNOOFCERTIFICATES = @p7, DENTRYDATE = @p8, DDISPATCHDATE = @p9, CREQUESTTYPE = @p10, DLOCKINEXPIRYDATE = @p11,
                                CMAKER = @p12, CLOCKINSTATUS = @p13, NLOCKINCODE = @p14, CLOCKINREMARKS = @p15, CCOURIERCODE = @p16, CINTERNALDOCUMENTID = @p17,
                                NENTRYMETHOD = @p18, CMFFOLIONUMBER = @p19, CNUMBEROFSOA = @p20, DDOCUMENTRECEIVEDDATE = @p21, CMUTUALFUNDINDICATOR = @p22,
                                CALLUNITSINDICATOR = @p23
                            WHERE NFIRMNUMBER = @p0 AND NTRANSACTION = @p24 AND COALESCE(CSTATUSFLAG, 'A') = 'A' RETURNING NTRANSACTION", values).ExecuteScalar();
                        // Nothing was updated, and the certificates are left as they were.
                        if (updated == null)
                            return "03DRF No Already Verified / Rejected / Exported";
                        tran = Convert.ToInt64(updated);
                        // The old certificates are removed so that the list replaces them. If
                        // lstCertificate is null, the edited request is left with none.
                        ExecuteNonQuery(c, t, "DELETE FROM DematCertificate WHERE NTRANSACTION = @p0", tran);
                    }
                    // Certificates are numbered from 1 in list order as NSUBTRANSACTION.
                    if (vDematEntry.lstCertificate != null)
                        for (int i = 0; i < vDematEntry.lstCertificate.Count; i++)
                        {
                            modDematCertificateDetails cert = vDematEntry.lstCertificate[i];
                            ExecuteNonQuery(c, t, @"INSERT INTO DematCertificate (NTRANSACTION, NSUBTRANSACTION, CCERTIFICATENUMBER, CFOLIONUMBER, NSTARTDISTINCTIVENO,
                                NENDDISTINCTIVENO, NQUANTITY) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", tran, i + 1, cert.nCertificateNo, cert.cFolioNo,
                                cert.nFromDistNo, cert.nToDistNo, cert.nQunatity);
                        }
                    return string.Format("99DRF No {0} saved successfully.", drf);
                });
            }
            catch (PostgresException ex) when (ex.SqlState == "23505")
            {
                // SQLSTATE 23505 is PostgreSQL's unique-violation code, and it is reported as the
                // DRF number already being in use.
                return string.Format("04DRF No {0} already exists.", drf);
            }
        }
    }
}
