/*
 * Loads demat request (DRF) entries, client holder details and ISIN details through dalDematEntry,
 * maps the returned DataTable rows into model lists, and passes each list to
 * bllBase.ZipWithSerialization for the caller. It also checks whether a DRF number exists and
 * saves an entry, returning the data layer's result string with its first two characters removed.
 * The methods share only CurModUser. CurModUser is handed to each dalDematEntry instance, and its
 * IsBranchLogin and LoginName decide whether, and under what name, a branch hit-log line is
 * written after a list is built.
 */
namespace BusinessLogicLayer.Transactions.Demat
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using DataAccessLayer.Transactions.Demat;
    using Model;
    using Model.Settings;
    using Model.Transactions.Demat;
    using Model.User;

    /// <summary>
    /// Business logic class for Demat Entry
    /// </summary>
    public sealed class bllDematEntry
    {
        /// <summary>
        /// Gets User Context
        /// </summary>
        public modUsers CurModUser { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="bllDematEntry" /> class.
        /// </summary>
        /// <param name="oUser">Logged in user</param>
        public bllDematEntry(modUsers oUser)
        {
            // Each dalDematEntry built below receives this user, and the branch hit-log checks
            // read IsBranchLogin and LoginName from it, so it must be set before any fetch.
            CurModUser = oUser;
        }

        /// <summary>
        /// Check Drf No.for given drf number
        /// </summary>
        /// <param name="vDRFNumber">Drf Number</param>
        /// <returns>drf records</returns>
        public bool getCheckDRFNumber(string vDRFNumber, string vAction)
        {
            // The result is true only when the DRF number has rows and vAction is not "U". For
            // example, one row with action "I" returns true, and no rows returns false. For "U"
            // the result stays false either way.
            bool vResult = false;
            DataTable vDataTable = new dalDematEntry(CurModUser).getCheckDRFNumber(vDRFNumber);
            if (vDataTable != null && vDataTable.Rows.Count > 0)
            {
                if (vAction == "U")
                {
                    // On update the first row's status decides. "A" passes silently, and any other
                    // status raises the "already verified / rejected / exported" message.
                    if (Convert.ToString(vDataTable.Rows[0]["CSTATUSFLAG"]) != "A")
                        ExceptionFormating.SendMessage("DRF No Already Verified / Rejected / Exported");
                }
                else
                    vResult = true;
            }
            else
                vResult = false;

            return vResult;
        }

        /// <summary>
        /// Fetch HolderDetails for given Boid
        /// </summary>
        /// <param name="vClientBoid">vClientBoid</param>
        /// <returns>Holder Details</returns>
        public modZipClass getClientHolderDetails(string vClientBoid)
        {
            // Stays null when the lookup returns no rows, so ZipWithSerialization then receives
            // null.
            List<modHolderDetails> vModHolderDetailsList = null;
            DataTable vDataTable = new dalDematEntry(CurModUser).getClientHolderDetails(vClientBoid);
            if (vDataTable == null)
                ExceptionFormating.SendMessage("Client Holder Details Not Found");

            if (vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("Client Holder Details Not Found");
            else
            {
                vModHolderDetailsList = new List<modHolderDetails>();

                // Builds one holder record per returned row, carrying the BOID, the second and
                // third holder names and the DP status description.
                vModHolderDetailsList = (from DataRow dr in vDataTable.Rows
                                         select new modHolderDetails
                                         {
                                             cClientBoid = dr.GetString("CCLIENTBOID"),
                                             cSecondHolderName = dr.GetString("CSECONDHOLDERNAME"),                                             
                                             cThirdHolderName = dr.GetString("CTHIRDHOLDERNAME"),
                                             cDpStatusDescription = dr.GetString("CDPSTATUSDESCRIPTION")
                                         }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    // Writes three lines: the method name, the list's full type name and the list
                    // count. For two rows that is "getClientHolderDetails", a newline, the List
                    // type name, a newline and "2".
                    string vBranchData = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vModHolderDetailsList.GetType().FullName, vModHolderDetailsList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, vBranchData);
                }
            }

            return bllBase.ZipWithSerialization(vModHolderDetailsList);
        }

        /// <summary>
        /// Fetch ISIN Details for given ISIN
        /// </summary>
        /// <param name="vISINCode">ISIN</param>
        /// <returns>ISIN Records</returns>
        public modZipClass getISINDetails(string vISINCode, int vSecurityType)
        {
            List<modISINDetailWithType> vModISINList = null;
            // The security type number is passed to the data layer unchanged and also filters the
            // ISIN lookup.
            DataTable vDataTable = new dalDematEntry(CurModUser).getISINDetails(vISINCode, vSecurityType);
            if (vDataTable == null)
                ExceptionFormating.SendMessage("ISIN Records Not Found");

            if (vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("ISIN Records Not Found");
            else
            {
                vModISINList = new List<modISINDetailWithType>();

                vModISINList = (from DataRow dr in vDataTable.Rows
                                select new modISINDetailWithType
                                {
                                    // The description columns are crossed over. cSecurityType is
                                    // filled from CSECURITYDESCRIPTION, while the model's
                                    // CSECURITYDESCRIPTION takes CDPSTATUSDESCRIPTION.
                                    Cisincode = dr.GetString("CISINCODE"),
                                    Ccompanyname = dr.GetString("CCOMPANYNAME"),
                                    cSecurityType = dr.GetString("CSECURITYDESCRIPTION"),
                                    NFACEVALUE = dr.GetDouble("NFACEVALUE"),
                                    CSECURITYSTATUS = dr.GetString("CSECURITYSTATUS"),
                                    CSECURITYDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION"),
                                    CISBANNED = dr.GetString("CISBANNED")
                                }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    string vBranchData = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vModISINList.GetType().FullName, vModISINList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, vBranchData);
                }
            }

            return bllBase.ZipWithSerialization(vModISINList);
        }

        /// <summary>
        /// Fetch DRF details for given DRF NUmber
        /// </summary>
        /// <param name="vDRFNumber">DRFNumber</param>
        /// <param name="vAction"></param>
        /// <returns>DRF House Entry Details</returns>
        public modZipClass getDematDetails(string vDRFNumber, string vAction)
        {
            // Holds at most one list: either the help list or the detailed entry list.
            ListContainer vListContainer = new ListContainer();
            DataTable vDataTable = new dalDematEntry(CurModUser).getDematDetails(vDRFNumber);
            if (vDataTable == null)
                ExceptionFormating.SendMessage("DRF No details not found");

            if (vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("DRF No details not found");
            else
            {
                // An empty or null DRF number selects the summary help list. Any other value,
                // including whitespace only, selects the detailed fill. With whitespace only, no
                // certificates are attached.
                if (String.IsNullOrEmpty(vDRFNumber))
                    vListContainer.Add(FillDematHelp(vDataTable));
                else
                    vListContainer.Add(FillDematEntry(vDataTable, vDRFNumber));
            }
            return bllBase.ZipWithSerialization(vListContainer);
        }

        /// <summary>
        /// Add or Update Demat Entry
        /// </summary>
        /// <param name="vDematEntry">Demat Entry Details</param>
        /// <returns>Has Added Successfully</returns>
        public string SetDematEntry(modDematEntry vDematEntry)
        {
            dalDematEntry vdalDematEntry = new dalDematEntry(CurModUser);
            // The data layer reports success or failure in a single string, and HasError inspects
            // that string before anything is returned.
            string vResult = vdalDematEntry.SetDematEntry(vDematEntry);
            if (ExceptionFormating.HasError(vResult))
                ExceptionFormating.SendException(vResult);
            // Drops the first two characters of the result. For example, a seven-character result
            // returns its last five characters. A result shorter than two characters makes
            // Substring throw ArgumentOutOfRangeException.
            return vResult.Substring(2);
        }

        private List<modDematEntry> FillDematHelp(DataTable vDataTable)
        {
            List<modDematEntry> vModDematEntryList = null;
            if (vDataTable.Rows.Count == 0)
                return null;

            // Maps each row to a summary entry with no transaction number, certificates or
            // mutual-fund fields. CLOCKINSTATUS "Y" sets bLockSecurity, and "N" sets
            // bFreeSecurity. Any other value leaves both false. nSecuritiesType is derived from
            // the security type text through ApplySecurityType.
            vModDematEntryList = (from DataRow dr in vDataTable.Rows
                                  select new modDematEntry
                                  {
                                      cDemtReqFormNo = dr.GetString("CDRFNUMBER"),
                                      cDRNNumber = dr.GetString("CDRNNUMBER"),
                                      dDmtDate = dr.GetDateTime("DENTRYDATE"),
                                      SecurityType = dr.GetString("CTYPEOFSECURITIES"),
                                      nSecuritiesType = ApplySecurityType(dr.GetString("CTYPEOFSECURITIES")),
                                      CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                      CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                      cSndHolder = dr.GetString("CSECONDHOLDERNAME"),
                                      cThrdHolder = dr.GetString("CTHIRDHOLDERNAME"),
                                      cIsinCode = dr.GetString("CISINCODE"),
                                      cIsinName = dr.GetString("CCOMPANYNAME"),
                                      cLockInStatus = dr.GetString("CLOCKINSTATUS"),
                                      bLockSecurity = (dr.GetString("CLOCKINSTATUS") == "Y" ? true : false),
                                      bFreeSecurity = (dr.GetString("CLOCKINSTATUS") == "N" ? true : false),
                                      nLockCode = dr.GetInt32("NLOCKINCODE"),
                                      cLockReason = dr.GetString("CLOCKINREMARKS"),
                                      dReleaseDate = dr.GetNullableDateTime("DLOCKINEXPIRYDATE"),
                                      cCourierCode = dr.GetString("CCOURIERCODE"),
                                      cCourierName = dr.GetString("CCOURIERNAME"),
                                      cInternalID = dr.GetString("CINTERNALDOCUMENTID"),
                                      dDispatchDate = dr.GetDateTime("DDISPATCHDATE"),
                                      NSUBTRANSACTION = dr.GetInt32("NSUBTRANSACTION"),
                                      nTotalQty = dr.GetNullableDouble("NTOTALQUANTITY", 2),
                                      cStaus = dr.GetString("CSTATUSFLAG"),
                                      cMaker = dr.GetString("CMAKER"),
                                      CCHECKER = dr.GetString("CCHECKER"),
                                      nNosCertificate = dr.GetInt32("NNOOFCERTIFICATES"),
                                      NENTRYMETHOD = dr.GetInt32("NENTRYMETHOD")
                                  }).ToList();

            // Logs under the name "FillDematHelp", using the same three-line format as the public
            // fetch methods.
            if (CurModUser.IsBranchLogin)
            {
                string vBranchData = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vModDematEntryList.GetType().FullName, vModDematEntryList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, vBranchData);
            }

            return vModDematEntryList;
        }

        private List<modDematEntry> FillDematEntry(DataTable vDataTable, string vDRFNumber)
        {
            List<modDematEntry> vModDematEntryList = null;
            if (vDataTable.Rows.Count == 0)
                return null;

            // Mapping per row matches FillDematHelp and adds the transaction number and the
            // mutual-fund fields. Cmutualfundindicator "M" becomes "Y" and anything else "N".
            // Callunitsindicator "A" becomes "Y" and anything else "N".
            vModDematEntryList = (from DataRow dr in vDataTable.Rows
                                  select new modDematEntry
                                  {
                                      // lstCertificate is recomputed for every row, taking all
                                      // rows with that row's DRF number. For a DRF with three
                                      // certificate rows, the result holds three entries, and each
                                      // carries the same three certificates.
                                      nTransaction = dr.GetInt64("NTRANSACTION"),
                                      cDemtReqFormNo = dr.GetString("CDRFNUMBER"),
                                      cDRNNumber = dr.GetString("CDRNNUMBER"),
                                      dDmtDate = dr.GetDateTime("DENTRYDATE"),
                                      SecurityType = dr.GetString("CTYPEOFSECURITIES"),
                                      nSecuritiesType = ApplySecurityType(dr.GetString("CTYPEOFSECURITIES")),
                                      CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                      CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                      cSndHolder = dr.GetString("CSECONDHOLDERNAME"),
                                      cThrdHolder = dr.GetString("CTHIRDHOLDERNAME"),
                                      cIsinCode = dr.GetString("CISINCODE"),
                                      cIsinName = dr.GetString("CCOMPANYNAME"),
                                      cLockInStatus = dr.GetString("CLOCKINSTATUS"),
                                      bLockSecurity = (dr.GetString("CLOCKINSTATUS") == "Y" ? true : false),
                                      bFreeSecurity = (dr.GetString("CLOCKINSTATUS") == "N" ? true : false),
                                      nLockCode = dr.GetInt32("NLOCKINCODE"),
                                      cLockReason = dr.GetString("CLOCKINREMARKS"),
                                      dReleaseDate = dr.GetNullableDateTime("DLOCKINEXPIRYDATE"),
                                      cCourierCode = dr.GetString("CCOURIERCODE"),
                                      cCourierName = dr.GetString("CCOURIERNAME"),
                                      cInternalID = dr.GetString("CINTERNALDOCUMENTID"),
                                      dDispatchDate = dr.GetDateTime("DDISPATCHDATE"),
                                      NSUBTRANSACTION = dr.GetInt32("NSUBTRANSACTION"),
                                      nTotalQty = dr.GetNullableDouble("NTOTALQUANTITY", 2),
                                      lstCertificate = string.IsNullOrWhiteSpace(vDRFNumber) ? null : FillDematCertificateDetails(vDataTable, dr.GetString("CDRFNUMBER")),
                                      cStaus = dr.GetString("CSTATUSFLAG"),
                                      cMaker = dr.GetString("CMAKER"),
                                      CCHECKER = dr.GetString("CCHECKER"),
                                      nNosCertificate = dr.GetInt32("NNOOFCERTIFICATES"),
                                      NENTRYMETHOD = dr.GetInt32("NENTRYMETHOD"),
                                      CmFolioNo=dr.GetString("Cmffolionumber"),
                                      CNoofSOA=dr.GetString("Cnumberofsoa"),
                                      DDocumentReceivedDate=dr.GetDateTime("Ddocumentreceiveddate"),
                                      CIsMutualFund=dr.GetString("Cmutualfundindicator")=="M"?"Y":"N",
                                      CAllUnits=dr.GetString("Callunitsindicator")=="A"?"Y":"N"
                                  }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                string vBranchData = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vModDematEntryList.GetType().FullName, vModDematEntryList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, vBranchData);
            }

            return vModDematEntryList;
        }

        private List<modDematCertificateDetails> FillDematCertificateDetails(DataTable vDataTable, string vDRFFormNo)
        {
            // Filters the full table to rows whose trimmed CDRFNUMBER equals the trimmed form
            // number. When called from FillDematEntry, the current row's own DRF number is
            // present, so at least that row matches. CopyToDataTable throws
            // InvalidOperationException on an empty sequence.
            DataTable vDataTempTable = vDataTable.AsEnumerable().Where(x => x.Field<string>("CDRFNUMBER").Trim() == vDRFFormNo.Trim()).CopyToDataTable();
            List<modDematCertificateDetails> vModDematCertificateDetailsList = null;
            if (vDataTempTable.Rows.Count == 0)
                return null;

            vModDematCertificateDetailsList = (from DataRow dr in vDataTempTable.Rows
                                               select new modDematCertificateDetails
                                               {
                                                   // One certificate record per matching row, carrying
                                                   // quantity, certificate number and the distinctive
                                                   // number range. A null folio number becomes a single
                                                   // space.
                                                   NSUBTRANSACTION = dr.GetInt32("NSUBTRANSACTION"),
                                                   nQunatity = dr.GetDouble("NQUANTITY"),
                                                   nCertificateNo = dr.GetString("CCERTIFICATENUMBER"),
                                                   cFolioNo = (dr.GetString("CFOLIONUMBER") == null) ? " " : dr.GetString("CFOLIONUMBER"),
                                                   nFromDistNo = dr.GetInt64("NSTARTDISTINCTIVENO"),
                                                   nToDistNo = dr.GetInt64("NENDDISTINCTIVENO")
                                               }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                string vBranchData = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, vModDematCertificateDetailsList.GetType().FullName, vModDematCertificateDetailsList.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, vBranchData);
            }

            return vModDematCertificateDetailsList;
        }

        /// <summary>
        /// Maps the exact, case-sensitive security type text to a code: Equity 1, Bonds 2, Units 3,
        /// Debentures 4, Others 5. Any other text, including "equity" in lower case or null, gives
        /// 0.
        /// </summary>
        private int ApplySecurityType(string vValue)
        {
            int nType = 0;
            if (vValue == "Equity")
                nType = 1;
            else if (vValue == "Bonds")
                nType = 2;
            else if (vValue == "Units")
                nType = 3;
            else if (vValue == "Debentures")
                nType = 4;
            else if (vValue == "Others")
                nType = 5;

            return nType;
        }
    }
}
