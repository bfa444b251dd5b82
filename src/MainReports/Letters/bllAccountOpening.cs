/*
 * Turns the tables returned by dalAccountOpening into report models for the user passed to the
 * constructor. getAccountDateList returns the available account dates. The two report methods each
 * load a DataSet holding ClientMaster, FeesClientDetails and POAdetails tables and sort the client
 * rows by CCLIENTBOID. They map those rows through FillmodAccountOpening, which looks up each
 * client's fee code with getFeescode and numbers clients with ApplyIndex. They then update the
 * models in place with slip book and POA rows through MergeSlipBookData and FillSlipBookData. The
 * numbering fields live on the instance and nothing here resets them, so a fresh instance starts
 * at 1 and later report calls on the same instance continue that count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model;
using Model.Settings;
using Model.MainReports;
using Model.MainReports.Letters;
using DataAccessLayer.MainReports.Letters;
using Model.User;
using System.Reflection;

namespace BusinessLogicLayer.MainReports.Letters
{
    /// <summary>
    /// One instance serves one user; the numbering fields below carry over between report calls
    /// made on the same instance.
    /// </summary>
    public sealed class bllAccountOpening
    {
        private modUsers _modUsers;
        /// <summary>
        /// BOID of the last row ApplyIndex numbered; starts null, so the first null BOID seen
        /// counts as a repeat and gets index 0.
        /// </summary>
        private string _OldBOID;
        /// <summary>
        /// Number handed out to the last distinct BOID; ApplyIndex returns it again when the same
        /// BOID repeats on the next row.
        /// </summary>
        private int _OldIndex;
        /// <summary>
        /// Next number to hand out. It advances in step with _OldIndex, so it stays one ahead of it
        /// after every new BOID.
        /// </summary>
        private int _CurrentIndex = 1;

        /// <summary>
        /// Passed to every dalAccountOpening this class creates. It also supplies the IsBranchLogin
        /// and LoginName values used for the hit log.
        /// </summary>
        public modUsers CurModUser
        {
            get { return _modUsers; }
            set { _modUsers = value; }
        }

        /// <summary>
        /// The user is only stored here; no data is read until one of the report methods is called.
        /// </summary>
        public bllAccountOpening(modUsers oUser)
        {
            CurModUser = oUser;
        }
        /// <summary>
        /// Reads the account date list, wraps each AccountDate value in a modFromToDate, and
        /// returns the list zipped by ZipWithSerialization.
        /// </summary>
        public modZipClass getAccountDateList()
        {
            List<modFromToDate> lstAccounts = null;
            dalAccountOpening objdalAccountOpening = new dalAccountOpening(CurModUser);
            // The data layer gets the same user, so any filtering by user or branch happens there.
            DataTable dt = objdalAccountOpening.getAccountDateList();
            // A null table and an empty one both lead to the same "Record Not Found" message.
            if (dt == null)
                ExceptionFormating.SendMessage("Record Not Found");
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not Found");
            else
            {
                lstAccounts = new List<modFromToDate>();
                // The query keeps the table's row order; each row supplies only its AccountDate
                // column.
                lstAccounts = (from dr in dt.Rows.Cast<DataRow>()
                               select new modFromToDate
                                            {
                                                Date = dr.GetDateTime("AccountDate")
                                            }).ToList();

                // Branch logins get an audit entry for every list returned.
                if (CurModUser.IsBranchLogin)
                {
                    // Writes three lines: the method name, the full type name of the list, and the
                    // row count, for example "getAccountDateList", the List type name, then "12".
                    string strBranchLog = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, lstAccounts.GetType().FullName, lstAccounts.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strBranchLog);
                }
            }
            // The list goes back zipped and serialized, not as raw objects.
            return lstAccounts.ZipWithSerialization();
        }
        /// <summary>
        /// Returns "code|description" for the client's most recent fee row in the FeesClientDetails
        /// table. A table with no columns gives an empty string.
        /// </summary>
        private String getFeescode(string clientcode , DataTable dt )
        {
            string strFees = string.Empty;
            // A table with no columns means no fee data came back, so the result is empty and not
            // "|".
            if (dt.Columns.Count == 0)
                return strFees;
            else
            {

                DateTime? maxDate;
                // If the client has no rows, Max over the empty sequence gives null. If every
                // DTODATE for the client is null, Max also gives null.
                maxDate = dt.AsEnumerable().Where(x => x.Field<string>("CCLIENTBOID") == clientcode).Max(r => r.Field<DateTime?>("DTODATE"));

                string FeeCode;
                string FeeDesc;
                // Picks the first row for this client whose DTODATE equals maxDate. When maxDate
                // is null, the lifted == matches rows with a null DTODATE. With no match at all,
                // the code becomes an empty string.
                FeeCode = (dt.AsEnumerable().Where(x => x.Field<string>("CCLIENTBOID") == clientcode && x.Field<DateTime?>("DTODATE") == maxDate).Select(x => x.Field<string>("CFEESMAINCODE")).FirstOrDefault() ?? string.Empty).Trim();
                FeeDesc = (dt.AsEnumerable().Where(x => x.Field<string>("CCLIENTBOID") == clientcode && x.Field<DateTime?>("DTODATE") == maxDate).Select(x => x.Field<string>("Cfeesmaindescription")).FirstOrDefault() ?? string.Empty).Trim();

                // Example: if a client has two fee rows and the later DTODATE row holds code "FC1
                // " and description " Basic", the result is "FC1|Basic". A client with no fee rows
                // gives "|".
                strFees = string.Format("{0}|{1}", FeeCode, FeeDesc);
             

                return strFees;
            }
        }

        /// <summary>
        /// Maps client master rows to report models. An empty table gives null rather than an
        /// empty list, so callers must handle null, and an exception during mapping is sent as a
        /// message. Only rows with CCLIENTSTATUS '01' are kept.
        /// </summary>
        private List<modAccountOpening> FillmodAccountOpening(DataTable vDataTable, DataTable vFeesCode,bool xtraReport = false)
        {
            try
            {
                List<modAccountOpening> lstAccountOpening = new List<modAccountOpening>();
              
                // Scratch object: the PAN flag ternaries below assign into it, and the value of
                // that assignment is what goes into each new model.
                modAccountOpening vmodAccountOpening = new modAccountOpening();

                // Returns before any ApplyIndex call, so an empty table leaves the numbering state
                // untouched.
                if (vDataTable.Rows.Count == 0)
                    return null;
            

                // ToList runs the query at once and in row order, so ApplyIndex numbers clients in
                // the order the callers sorted them. When xtraReport is true, the first line of
                // the client, bank and nominee addresses holds all four lines joined by spaces,
                // for example "A", "B", "", "" gives "A B  ". The correspondence address is joined
                // by ", " instead. The CL fields keep the plain first line. CCORRADDRESS1 to 4 and
                // CCORRPINCODE take the client address when CFORCORRFLAG is "N" and the
                // correspondence address for any other value. PAN flags read "Verified" when the
                // PAN is not empty. Family and e-statement flags read "Enabled" only for "Y".
                // Nominee shares of null or 0 become "NA", and 50 becomes "50".
                lstAccountOpening = (from dr in vDataTable.Select("CCLIENTSTATUS='01'").Cast<DataRow>()
                                     select new modAccountOpening
                                     {
                                         // Rows with the same BOID share an index only when they
                                         // are next to each other, which is why the callers sort
                                         // by CCLIENTBOID first.
                                         INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                                         CDPINTERNALREFERENCENO = dr.GetString("CDPINTERNALREFERENCENO"),
                                         CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                                         CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                         CCLIENTSTATUS = dr.GetString("CCLIENTSTATUS"),
                                         NCUSTOMERSTATUSCODE = dr.GetInt32("NCUSTOMERSTATUSCODE"),
                                         CCLIENTADDRESS1 = !xtraReport ? dr.GetString("CCLIENTADDRESS1") : string.Format("{0} {1} {2} {3}", dr.GetString("CCLIENTADDRESS1"), dr.GetString("CCLIENTADDRESS2"), dr.GetString("CCLIENTADDRESS3"), dr.GetString("CCLIENTADDRESS4")),
                                         CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                                         CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                                         CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                                         CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                                         CBANKADDRESS1 = !xtraReport ? dr.GetString("CBANKADDRESS1") : string.Format("{0} {1} {2} {3}", dr.GetString("CBANKADDRESS1"), dr.GetString("CBANKADDRESS2"), dr.GetString("CBANKADDRESS3"), dr.GetString("CBANKADDRESS4")),
                                         CBANKADDRESS2 = dr.GetString("CBANKADDRESS2"),
                                         CBANKADDRESS3 = dr.GetString("CBANKADDRESS3"),
                                         CBANKADDRESS4 = dr.GetString("CBANKADDRESS4"),
                                         CBANKPINCODE = dr.GetString("CBANKPINCODE"),
                                         CNOMINEENAME = dr.GetString("CNOMINEENAME"),
                                         CNOMINEEADDRESS1 = !xtraReport ? dr.GetString("CNOMINEEADDRESS1") : string.Format("{0} {1} {2} {3}", dr.GetString("CNOMINEEADDRESS1"), dr.GetString("CNOMINEEADDRESS2"), dr.GetString("CNOMINEEADDRESS3"), dr.GetString("CNOMINEEADDRESS4")),
                                         CNOMINEEADDRESS2 = dr.GetString("CNOMINEEADDRESS2"),
                                         CNOMINEEADDRESS3 = dr.GetString("CNOMINEEADDRESS3"),
                                         CNOMINEEADDRESS4 = dr.GetString("CNOMINEEADDRESS4"),
                                         CNOMINEEPINCODE = dr.GetString("CNOMINEEPINCODE"),
                                         CFORCORRADDRESS1 = !xtraReport ? dr.GetString("CFORCORRADDRESS1") : string.Format("{0}, {1}, {2}, {3}", dr.GetString("CFORCORRADDRESS1"), dr.GetString("CFORCORRADDRESS2"), dr.GetString("CFORCORRADDRESS3"), dr.GetString("CFORCORRADDRESS4")),
                                         CFORCORRADDRESS2 = dr.GetString("CFORCORRADDRESS2"),
                                         CFORCORRADDRESS3 = dr.GetString("CFORCORRADDRESS3"),
                                         CFORCORRADDRESS4 = dr.GetString("CFORCORRADDRESS4"),
                                         CFORCORRPINCODE = dr.GetString("CFORCORRPINCODE"),
                                         CFORCORRPHONENO = dr.GetString("CFORCORRPHONENO"),
                                         CFORCORRFAXNO = dr.GetString("CFORCORRFAXNO"),
                                         CFORCORRFLAG = dr.GetString("CFORCORRFLAG"),
                                         CCUSTOMEROCCUPATIONTYPE = dr.GetString("CCUSTOMEROCCUPATIONTYPE"),
                                         CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION"),
                                         CAADHAARCARD = dr.GetString("CAADHAARCARD"),
                                         CSHAADHAARCARD = dr.GetString("CSHAADHAARCARD"),
                                         CTHAADHAARCARD = dr.GetString("CTHAADHAARCARD"),
                                         NAUTHORISEDSIGN = dr.GetInt32("NAUTHORISEDSIGN"),
                                         NSHAUTHORISEDSIGN = dr.GetInt32("NSHAUTHORISEDSIGN"),
                                         NTHAUTHORISEDSIGN = dr.GetInt32("NTHAUTHORISEDSIGN"),
                                         CBANKMICRCODE = dr.GetString("CBANKMICRCODE"),
                                         NCUSTOMERSUBSTATUSCODE = dr.GetInt32("NCUSTOMERSUBSTATUSCODE"),
                                         NCUSTOMERCATEGORYCODE = dr.GetInt32("NCUSTOMERCATEGORYCODE"),
                                         CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                         CCUSTOMERSTATUS = dr.GetString("CCUSTOMERSTATUS"),
                                         CUSTOMERSUBSTATUS = dr.GetString("CUSTOMERSUBSTATUS"),
                                         CCUSTOMERCATEGORY = dr.GetString("CCUSTOMERCATEGORY"),
                                         CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                                         CSMSFLAG = dr.GetString("CSMSFLAG"),
                                         CPOAFLAG = dr.GetString("CPOAFLAG"),
                                         CEMAILADDRESS = dr.GetString("CEMAILADDRESS"),
                                         CMINOR = dr.GetString("CMINOR"),
                                         CLIENTDOB = dr.GetNullableDateTime("CLIENTDOB"),
                                         NCUSTOMEROCCUPATION = dr.GetInt32("NCUSTOMEROCCUPATION"),
                                         CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                                         CCORRESPONDINGBPID = dr.GetString("CCORRESPONDINGBPID"),
                                         CMAPIN = dr.GetString("CMAPIN"),
                                         DACCOUNTOPENINGDATE = dr.GetNullableDateTime("DACCOUNTOPENINGDATE"),
                                         DACCOUNTCLOSUREDATE = dr.GetNullableDateTime("DACCOUNTCLOSUREDATE"),
                                         NBANKACCOUNTTYPE = dr.GetInt32("NBANKACCOUNTTYPE"),
                                         CBANKACCOUNTTYPEDESC = dr.GetString("CBANKACCOUNTTYPEDESC"),
                                         CBANKNAME = dr.GetString("CBANKNAME"),
                                         CSECONDHOLDERNAME = dr.GetString("CSECONDHOLDERNAME"),
                                         CSHFATHERHUSBANDNAME = dr.GetString("CSHFATHERHUSBANDNAME"),
                                         CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                         CCLIENTSHORTNAME = dr.GetString("CCLIENTSHORTNAME"),
                                         CFATHERHUSBANDNAME = dr.GetString("CFATHERHUSBANDNAME"),
                                         CCLIENTTELEPHONENO = dr.GetString("CCLIENTTELEPHONENO"),
                                         CCLIENTFAXNO = dr.GetString("CCLIENTFAXNO"),
                                         CCLIENTMOBILENO = dr.GetString("CCLIENTMOBILENO"),
                                         CITPANNUMBER = dr.GetString("CITPANNUMBER"),
                                         CFPANFLAG = dr.GetString("CITPANNUMBER") != "" ? vmodAccountOpening.CFPANFLAG = "Verified" : vmodAccountOpening.CFPANFLAG = "",
                                         CTAXDEDUCTIONSTATUS = dr.GetString("CTAXDEDUCTIONSTATUS"),
                                         CSEBIROCREGISTRATIONNO = dr.GetString("CSEBIROCREGISTRATIONNO"),
                                         CRBIREFERENCENO = dr.GetString("CRBIREFERENCENO"),
                                         DRBIAPPROVALDATE = dr.GetNullableDateTime("DRBIAPPROVALDATE"),
                                         CSTANDINGINSTRUCTION = dr.GetString("CSTANDINGINSTRUCTION"),
                                         CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                                         CBENSTATUSCHANGEREASON = dr.GetString("CBENSTATUSCHANGEREASON"),
                                         CBANKACCOUNTNUMBER = dr.GetString("CBANKACCOUNTNUMBER"),
                                         CSHITPANNUMBER = dr.GetString("CSHITPANNUMBER"),
                                         CSHPANFLAG = dr.GetString("CSHITPANNUMBER") != "" ? vmodAccountOpening.CSHPANFLAG = "Verified" : vmodAccountOpening.CSHPANFLAG = "",
                                         CSHMAPIN = dr.GetString("CSHMAPIN"),
                                         CSHMOBILENO = dr.GetString("CSHMOBILENO"),
                                         CSHSMSFLAG = dr.GetString("CSHSMSFLAG"),
                                         CSHEMAIL = dr.GetString("CSHEMAIL"),
                                         CTHIRDHOLDERNAME = dr.GetString("CTHIRDHOLDERNAME"),
                                         CTHFATHERHUSBANDNAME = dr.GetString("CTHFATHERHUSBANDNAME"),
                                         CTHITPANNUMBER = dr.GetString("CTHITPANNUMBER"),
                                         CTHPANFLAG = dr.GetString("CTHITPANNUMBER") != "" ? vmodAccountOpening.CTHPANFLAG = "Verified" : vmodAccountOpening.CTHPANFLAG = "",
                                         CAUTHFLAG = "Not Assigned",
                                         CSHAUTHFLAG = "Not Assigned",
                                         CTHAUTHFLAG = "Not Assigned",
                                         CTHMAPIN = dr.GetString("CTHMAPIN"),
                                         CTHMOBILENO = dr.GetString("CTHMOBILENO"),
                                         CTHSMSFLAG = dr.GetString("CTHSMSFLAG"),
                                         CTHEMAIL = dr.GetString("CTHEMAIL"),
                                         CGUARDIANNAME = dr.GetString("CGUARDIANNAME"),
                                         CGUARDIANADDRESS1 = dr.GetString("CGUARDIANADDRESS1"),
                                         CGUARDIANADDRESS2 = dr.GetString("CGUARDIANADDRESS2"),
                                         CGUARDIANADDRESS3 = dr.GetString("CGUARDIANADDRESS3"),
                                         CGUARDIANADDRESS4 = dr.GetString("CGUARDIANADDRESS4"),
                                         CGUARDIANPINCODE = dr.GetString("CGUARDIANPINCODE"),
                                         DGUARDIANDOB = dr.GetNullableDateTime("DGUARDIANDOB"),
                                         CMAKER = dr.GetString("CMAKER"),
                                         DNOMINEEMINORDOB = dr.GetNullableDateTime("DNOMINEEMINORDOB"),
                                         CSTATUSFLAG = dr.GetString("CSTATUSFLAG"),
                                         CSPEEDEPASSUSER = dr.GetString("CSPEEDEPASSUSER"),
                                         CSPEEDESCUSER = dr.GetString("CSPEEDESCUSER"),
                                         DSPEEDEACTDATE = dr.GetNullableDateTime("DSPEEDEACTDATE"),
                                         NBILLFREQUENCY = dr.GetInt32("NBILLFREQUENCY"),
                                         COMITBILL = dr.GetString("COMITBILL"),
                                         COMITTRANSACTIONSTATEMENT = dr.GetString("COMITTRANSACTIONSTATEMENT"),
                                         COMITBOHOLDINGSTATEMENT = dr.GetString("COMITBOHOLDINGSTATEMENT"),
                                         CBILLINGDESCRIPTION = dr.GetString("CBILLINGDESCRIPTION"),
                                         CFINANCETRANSFER = dr.GetString("CFINANCETRANSFER"),
                                         NRATEOFINTEREST = dr.GetDouble("NRATEOFINTEREST"),
                                         NADVANCEAMOUNT = dr.GetInt32("NADVANCEAMOUNT"),
                                         CFREEZEACCOUNT = dr.GetString("CFREEZEACCOUNT"),
                                         CFREEZEREASON = dr.GetString("CFREEZEREASON"),
                                         NENTRYMETHOD = dr.GetInt32("NENTRYMETHOD"),
                                         CNONOMINEE = dr.GetString("CNONOMINEE"),
                                         CGROUPCODE = dr.GetString("CGROUPCODE"),
                                         CIFSCCODE = dr.GetString("CIFSCCODE"),
                                         CNOMINEEMINOR = dr.GetString("CNOMINEEMINOR"),
                                         CRGESS = dr.GetString("CRGESS"),
                                         CBSDA = dr.GetString("CBSDA"),
                                         CCOMMODITYFLAG = dr.GetString("CCOMMODITYFLAG"),
                                         CFEESCODE = getFeescode(dr.GetString("CCLIENTBOID"), vFeesCode),
                                         DSHDOB = dr.GetNullableDateTime("DSHDOB"),
                                         DTHDOB = dr.GetNullableDateTime("DTHDOB"),
                                         CESTATEMENT = dr.GetString("CESTATEMENT") == "Y" ? "Enabled" : "Disabled",
                                         CEMAILIDFAMILYFLAG = dr.GetString("CEMAILIDFAMILYFLAG") == "Y" ? "Enabled" : "Disabled",
                                         CMOBILENUMBERFAMILYFLAG = dr.GetString("CMOBILENUMBERFAMILYFLAG") == "Y" ? "Enabled" : "Disabled",
                                         CSHEMAILIDFAMILYFLAG = dr.GetString("CSHEMAILIDFAMILYFLAG") == "Y" ? "Enabled" : "Disabled",
                                         CSHMOBILENUMBERFAMILYFLAG = dr.GetString("CSHMOBILENUMBERFAMILYFLAG") == "Y" ? "Enabled" : "Disabled",
                                         CTHEMAILIDFAMILYFLAG = dr.GetString("CTHEMAILIDFAMILYFLAG") == "Y" ? "Enabled" : "Disabled",
                                         CTHMOBILENUMBERFAMILYFLAG = dr.GetString("CTHMOBILENUMBERFAMILYFLAG") == "Y" ? "Enabled" : "Disabled",
                                         CSHNOMINEENAME = dr.GetString("C2NDNOMINEENAME"),
                                         CSHNOMINEEADDRESS1 = !xtraReport ? dr.GetString("C2NDNOMINEEADDRESS1") : string.Format("{0} {1} {2} {3}", dr.GetString("C2NDNOMINEEADDRESS1"), dr.GetString("C2NDNOMINEEADDRESS2"), dr.GetString("C2NDNOMINEEADDRESS3"), dr.GetString("C2NDNOMINEEADDRESS4")),
                                         CSHNOMINEEADDRESS2 = dr.GetString("C2NDNOMINEEADDRESS2"),
                                         CSHNOMINEEADDRESS3 = dr.GetString("C2NDNOMINEEADDRESS3"),
                                         CSHNOMINEEADDRESS4 = dr.GetString("C2NDNOMINEEADDRESS4"),
                                         CSHNOMINEEPINCODE = dr.GetString("C2NDNOMINEEPINCODE"),
                                         CTHNOMINEENAME = dr.GetString("C3RDNOMINEENAME"),
                                         CTHNOMINEEADDRESS1 = !xtraReport ? dr.GetString("C3RDNOMINEEADDRESS1") : string.Format("{0} {1} {2} {3}", dr.GetString("C3RDNOMINEEADDRESS1"), dr.GetString("C3RDNOMINEEADDRESS2"), dr.GetString("C3RDNOMINEEADDRESS3"), dr.GetString("C3RDNOMINEEADDRESS4")),
                                         CTHNOMINEEADDRESS2 = dr.GetString("C3RDNOMINEEADDRESS2"),
                                         CTHNOMINEEADDRESS3 = dr.GetString("C3RDNOMINEEADDRESS3"),
                                         CTHNOMINEEADDRESS4 = dr.GetString("C3RDNOMINEEADDRESS4"),
                                         CTHNOMINEEPINCODE = dr.GetString("C3RDNOMINEEPINCODE"),
                                         NNOMINEESHARE = (dr.GetNullableInt32("C1STNOMINEESHAREPERCENTAGE") == null || dr.GetNullableInt32("C1STNOMINEESHAREPERCENTAGE") == 0) ? "NA" : Convert.ToString(dr.GetNullableInt32("C1STNOMINEESHAREPERCENTAGE")),
                                         NSNOMINEESHARE = (dr.GetNullableInt32("C2NDNOMINEESHAREPERCENTAGE") == null || dr.GetNullableInt32("C2NDNOMINEESHAREPERCENTAGE") == 0) ? "NA" : Convert.ToString(dr.GetNullableInt32("C2NDNOMINEESHAREPERCENTAGE")),
                                         NTNOMINEESHARE = (dr.GetNullableInt32("C3RDNOMINEESHAREPERCENTAGE") == null || dr.GetNullableInt32("C3RDNOMINEESHAREPERCENTAGE") == 0) ? "NA" : Convert.ToString(dr.GetNullableInt32("C3RDNOMINEESHAREPERCENTAGE")),
                                         CNAADHAARCARD = dr.GetString("C1STNOMINEEAADHAARID"),
                                         CSHNAADHAARCARD = dr.GetString("C2NDNOMINEEAADHAARID"),
                                         CTHNAADHAARCARD = dr.GetString("C3RDNOMINEEAADHAARID"),
                                         CFHNITPANNUMBER = dr.GetString("C1STNOMINEEPAN"),
                                         CSHNITPANNUMBER = dr.GetString("C2NDNOMINEEPAN"),
                                         CTHNITPANNUMBER = dr.GetString("C3RDNOMINEEPAN"),
                                         CFHNEMAIL = dr.GetString("C1STNOMINEENEMAILID"),
                                         CSHNEMAIL = dr.GetString("C2NDNOMINEENEMAILID"),
                                         CTHNEMAIL = dr.GetString("C3RDNOMINEENEMAILID"),
                                         CFHNMOBILENO = dr.GetInt64("N1STNOMINEENMOBILENO"),
                                         CSHNMOBILENO = dr.GetInt64("N2NDNOMINEENMOBILENO"),
                                         CTHNMOBILENO = dr.GetInt64("N3RDNOMINEENMOBILENO"),
                                         CCLIENTADDRESS1CL = dr.GetString("CCLIENTADDRESS1"),
                                         CBANKADDRESS1CL = dr.GetString("CBANKADDRESS1"),
                                         CCORRADDRESS1 = dr.GetString("CFORCORRFLAG") == "N" ? dr.GetString("CCLIENTADDRESS1") : dr.GetString("CFORCORRADDRESS1"),
                                         CCORRADDRESS2 = dr.GetString("CFORCORRFLAG") == "N" ? dr.GetString("CCLIENTADDRESS2") : dr.GetString("CFORCORRADDRESS2"),
                                         CCORRADDRESS3 = dr.GetString("CFORCORRFLAG") == "N" ? dr.GetString("CCLIENTADDRESS3") : dr.GetString("CFORCORRADDRESS3"),
                                         CCORRADDRESS4 = dr.GetString("CFORCORRFLAG") == "N" ? dr.GetString("CCLIENTADDRESS4") : dr.GetString("CFORCORRADDRESS4"),
                                         CCORRPINCODE = dr.GetString("CFORCORRFLAG") == "N" ? dr.GetString("CCLIENTPINCODE") : dr.GetString("CFORCORRPINCODE")
                                     }).ToList();

                // The log entry is written only after mapping succeeds; if an exception goes to
                // the catch, nothing is logged.
                if (CurModUser.IsBranchLogin)
                {
                    // Same three-line format as in getAccountDateList, with this method's name and
                    // the count of filtered '01' rows.
                    string strBranchLog = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, lstAccountOpening.GetType().FullName, lstAccountOpening.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strBranchLog);
                }
                return lstAccountOpening;
            }
            catch (Exception ex)
            {
                // Any mapping error, such as a missing column, gives null. So the callers check
                // for null as well as for an empty list.
                ExceptionFormating.SendMessage(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Builds the models with joined addresses, fills slip book and POA fields, and returns
        /// them under the key "AccountOpening". The value can be an empty list or null.
        /// </summary>
        public Dictionary<string, Object> getAccountOpeningXtraReport(AccountOpeningParam vAccountOpeningParam, bool OnlyClientMaster = false)
        {
            Dictionary<string, Object> dictionary = new Dictionary<string, Object>();
            List<modAccountOpening> lstAccountOpening = new List<modAccountOpening>();
            DataSet mDataSet = new DataSet();
            dalAccountOpening objdalAccountOpening = new dalAccountOpening(CurModUser);
            // OnlyClientMaster is passed straight to the data layer; this method always expects
            // the ClientMaster and POAdetails tables to be present.
            mDataSet = objdalAccountOpening.ClientMaster(vAccountOpeningParam, OnlyClientMaster);
            // With no client rows the list stays empty and not null, so the merges below just loop
            // over nothing.
            if (mDataSet.Tables["ClientMaster"].Rows.Count > 0)
            {
                // Sorting puts rows for the same BOID next to each other. ApplyIndex needs this so
                // those rows share one index.
                mDataSet.Tables["ClientMaster"].DefaultView.Sort = "CCLIENTBOID";
                // true asks FillmodAccountOpening for the joined single-line addresses.
                lstAccountOpening = FillmodAccountOpening(mDataSet.Tables["ClientMaster"].DefaultView.ToTable(), mDataSet.Tables["FeesClientDetails"], true);
            }
            // The slip book rows come from a separate data layer call with the same parameters.
            DataTable dataTblSlipBook = objdalAccountOpening.getSlipBookNo(vAccountOpeningParam);
            // MergeSlipBookData tells slip book rows from POA rows only by this table name.
            // Without it, the cheque rows would be read as POA rows.
            dataTblSlipBook.TableName = "tblSlipBook";
            // The null check covers FillmodAccountOpening returning null after a mapping error.
            if (dataTblSlipBook.Rows.Count > 0 && lstAccountOpening != null)
            {
                lstAccountOpening.ForEach(p => MergeSlipBookData(dataTblSlipBook, p, true));
            }
            // POA rows are merged with flag true, so each holder's POA values are joined with "|"
            // and not overwritten.
            if (mDataSet.Tables["POAdetails"].Rows.Count > 0 && lstAccountOpening != null)
                lstAccountOpening.ForEach(p => MergeSlipBookData(mDataSet.Tables["POAdetails"], p, true));

            // Runs after the merges, so the message is raised only once all the data has been
            // fetched.
            if (lstAccountOpening == null || lstAccountOpening.Count == 0)
                ExceptionFormating.SendMessage("Record not found");
            // The list is added under the key "AccountOpening" whether it is full, empty or null.
            dictionary.Add("AccountOpening", lstAccountOpening);
            return dictionary;
        }
        /// <summary>
        /// Same flow as getAccountOpeningXtraReport, but it returns a zipped ListContainer. Slip
        /// book merging is optional, and the address joining depends on the report type.
        /// </summary>
        public modZipClass getAccountOpeningDetails(AccountOpeningParam vAccountOpeningParam, bool OnlyClientMaster = false, bool PrintSlipBook = true)
        {
            ListContainer lstContainer = new ListContainer();

            List<modAccountOpening> lstAccountOpening = new List<modAccountOpening>();
            DataSet mDataSet = new DataSet();
            dalAccountOpening objdalAccountOpening = new dalAccountOpening(CurModUser);
            mDataSet = objdalAccountOpening.ClientMaster(vAccountOpeningParam, OnlyClientMaster);
            if (mDataSet.Tables["ClientMaster"].Rows.Count > 0)
            {
                mDataSet.Tables["ClientMaster"].DefaultView.Sort = "CCLIENTBOID";

                // Excel output keeps the four address lines in separate fields; every other report
                // type gets them joined into the first field.
                lstAccountOpening = FillmodAccountOpening(mDataSet.Tables["ClientMaster"].DefaultView.ToTable(), mDataSet.Tables["FeesClientDetails"], vAccountOpeningParam.ReportType != ReportType.Excel);
                // Only a list built from client rows is added to the container; with no rows, the
                // container stays empty.
                lstContainer.AddCollection(lstAccountOpening);
            }


            // This check runs before the slip book merge. If it reports and returns, the merges
            // below still run on the list.
            if (lstAccountOpening == null || lstAccountOpening.Count == 0)
                ExceptionFormating.SendMessage("Record not found");

            // When PrintSlipBook is false, the slip book table is not queried at all.
            if (PrintSlipBook)
            {
                // The table is fetched and renamed here exactly as in getAccountOpeningXtraReport.
                DataTable dataTblSlipBook = objdalAccountOpening.getSlipBookNo(vAccountOpeningParam);
                dataTblSlipBook.TableName = "tblSlipBook";
                if (dataTblSlipBook.Rows.Count > 0)
                {
                    // flag is left false here, but the slip book branch of FillSlipBookData
                    // ignores reportFlag, so the result matches the true passed in the other
                    // method.
                    lstAccountOpening.ForEach(p => MergeSlipBookData(dataTblSlipBook, p));
                }
            }
            // POA rows are merged after the slip book rows; the two touch different fields on the
            // model, so their order does not matter.
            if (mDataSet.Tables["POAdetails"].Rows.Count > 0)
                lstAccountOpening.ForEach(p => MergeSlipBookData(mDataSet.Tables["POAdetails"], p, true));
            // The models were updated in place after AddCollection, and then the whole container
            // is zipped.
            return lstContainer.ZipWithSerialization();
        }

        /// <summary>
        /// Gives one number to each run of consecutive rows with the same BOID. On a fresh
        /// instance, BOIDs A, A, B give 1, 1, 2.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            // Only the immediately previous BOID is remembered, so A, B, A gives 1, 2, 3.
            if (currentBOID == _OldBOID) return _OldIndex;

            // For a new BOID, both counters advance. _OldIndex becomes the number returned now,
            // because _CurrentIndex is post-incremented and was equal to _OldIndex + 1.
            _OldBOID = currentBOID;
            _OldIndex++;
            // Returns the number before the increment. Trace: with _CurrentIndex 1 and _OldIndex
            // 0, a new BOID sets _OldIndex to 1, returns 1, and leaves _CurrentIndex at 2.
            return _CurrentIndex++;
        }

        /// <summary>
        /// Finds the rows in vDataTable whose CCLIENTBOID equals the model's and passes each one to
        /// FillSlipBookData. The table's name decides whether the rows are read as slip book rows
        /// or as POA rows, and flag is passed on as reportFlag.
        /// </summary>
        private void MergeSlipBookData(DataTable vDataTable, modAccountOpening modAccountOpening, bool flag = false)
        {
            try
            {
                // MergingSlipbookreport
                DataTable dt = vDataTable.Clone();
                // A model with no matching rows is left unchanged.
                if (vDataTable.AsEnumerable().Any(p => p.Field<string>("CCLIENTBOID") == modAccountOpening.CCLIENTBOID))
                {
                    // CopyToDataTable gives a separate table holding only this client's rows. The
                    // Where also requires the model's BOID to be non-null.
                    dt = vDataTable.AsEnumerable().Where(p => modAccountOpening.CCLIENTBOID != null && p.Field<string>("CCLIENTBOID") == modAccountOpening.CCLIENTBOID).CopyToDataTable();
                    // With flag set, POA values for the same holder build up across rows; without
                    // it, each row overwrites the one before.
                    if (flag)
                        dt.AsEnumerable().ToList().ForEach(p => FillSlipBookData(modAccountOpening, p, vDataTable.TableName == "tblSlipBook", true));
                    else
                        dt.AsEnumerable().ToList().ForEach(p => FillSlipBookData(modAccountOpening, p, vDataTable.TableName == "tblSlipBook"));
                }
            }
            catch (Exception ex)
            {
                // An error is reported for this model only; ForEach in the caller goes on with the
                // next model.
                ExceptionFormating.SendMessage(ex.Message);
            }
        }



        /// <summary>
        /// Copies one matching row onto the model: cheque book fields for slip book rows, or POA
        /// fields chosen by holder for POA rows.
        /// </summary>
        private void FillSlipBookData(modAccountOpening modAccountOpening, DataRow dr, bool ForSlipBook, bool reportFlag = false)
        {

            // A null row leaves the model unchanged.
            if (dr != null)
            {
                // If several slip book rows match a client, each overwrites the last, so the last
                // matching row's book is what the model shows.
                if (ForSlipBook)
                {
                    // These four columns must exist in the slip book table; a missing one throws,
                    // and MergeSlipBookData catches and reports it.
                    modAccountOpening.NBOOKNUMBER = dr.GetInt64("NBOOKNUMBER");
                    modAccountOpening.NSTARTCHEQUENO = dr.GetInt64("NSTARTCHEQUENO");
                    modAccountOpening.NENDCHEQUENO = dr.GetInt64("NENDCHEQUENO");
                    modAccountOpening.NTOTALCHEQUES = dr.GetInt32("NTOTALCHEQUES");
                }
                else
                {
                    // reportFlag true keeps every POA row, joined with "|", split by first, second
                    // and third holder. False keeps only the last row, and only in the
                    // first-holder fields.
                    if (reportFlag)
                    {
                        // HOLDERFLAG is tested with Contains in the order First, Second, Third; a
                        // flag containing none of these words adds nothing.
                        if (dr.GetString("HOLDERFLAG").Contains("First"))
                        {

                            // A blank field takes the row's value; otherwise the value is appended
                            // after "|". Two first-holder rows with CPOAID "P1" and "P2" give
                            // "P1|P2".
                            modAccountOpening.CPOAID = string.IsNullOrWhiteSpace(modAccountOpening.CPOAID) ? dr.GetString("CPOAID") : string.Format("{0}|{1}", modAccountOpening.CPOAID, dr.GetString("CPOAID"));
                            modAccountOpening.CPOANAME = string.IsNullOrWhiteSpace(modAccountOpening.CPOANAME) ? dr.GetString("CPOANAME") : string.Format("{0}|{1}", modAccountOpening.CPOANAME, dr.GetString("CPOANAME"));
                            modAccountOpening.CPOATYPE = string.IsNullOrWhiteSpace(modAccountOpening.CPOATYPE) ? dr.GetString("POATYPE") : string.Format("{0}|{1}", modAccountOpening.CPOATYPE, dr.GetString("POATYPE"));
                            modAccountOpening.CSIGNTYPE = string.IsNullOrWhiteSpace(modAccountOpening.CSIGNTYPE) ? dr.GetString("CSIGNTYPE") : string.Format("{0}|{1}", modAccountOpening.CSIGNTYPE, dr.GetString("CSIGNTYPE"));
                            modAccountOpening.CPOASTATUS = string.IsNullOrWhiteSpace(modAccountOpening.CPOASTATUS) ? dr.GetString("CPOASTATUS") : string.Format("{0}|{1}", modAccountOpening.CPOASTATUS, dr.GetString("CPOASTATUS"));
                            // The minimum signature count is kept as a string so it can join like
                            // the other fields; for example, 1 then 2 gives "1|2".
                            modAccountOpening.NMINNOOFSIGN = string.IsNullOrWhiteSpace(Convert.ToString(modAccountOpening.NMINNOOFSIGN)) ? Convert.ToString(dr.GetInt32("NMINNOOFSIGN")) : string.Format("{0}|{1}", modAccountOpening.NMINNOOFSIGN, dr.GetInt32("NMINNOOFSIGN"));

                        }
                        else if (dr.GetString("HOLDERFLAG").Contains("Second"))
                        {


                            // Same joining rule as for the first holder, written into the
                            // second-holder fields.
                            modAccountOpening.CSHPOAID = string.IsNullOrWhiteSpace(modAccountOpening.CSHPOAID) ? dr.GetString("CPOAID") : string.Format("{0}|{1}", modAccountOpening.CSHPOAID, dr.GetString("CPOAID"));
                            modAccountOpening.CSHPOANAME = string.IsNullOrWhiteSpace(modAccountOpening.CSHPOANAME) ? dr.GetString("CPOANAME") : string.Format("{0}|{1}", modAccountOpening.CSHPOANAME, dr.GetString("CPOANAME"));
                            modAccountOpening.CSHPOATYPE = string.IsNullOrWhiteSpace(modAccountOpening.CSHPOATYPE) ? dr.GetString("POATYPE") : string.Format("{0}|{1}", modAccountOpening.CSHPOATYPE, dr.GetString("POATYPE"));
                            modAccountOpening.CSHSIGNTYPE = string.IsNullOrWhiteSpace(modAccountOpening.CSHSIGNTYPE) ? dr.GetString("CSIGNTYPE") : string.Format("{0}|{1}", modAccountOpening.CSHSIGNTYPE, dr.GetString("CSIGNTYPE"));
                            modAccountOpening.CSHPOASTATUS = string.IsNullOrWhiteSpace(modAccountOpening.CSHPOASTATUS) ? dr.GetString("CPOASTATUS") : string.Format("{0}|{1}", modAccountOpening.CSHPOASTATUS, dr.GetString("CPOASTATUS"));
                            modAccountOpening.NSHMINNOOFSIGN = string.IsNullOrWhiteSpace(Convert.ToString(modAccountOpening.NSHMINNOOFSIGN)) ? Convert.ToString(dr.GetInt32("NMINNOOFSIGN")) : string.Format("{0}|{1}", modAccountOpening.NSHMINNOOFSIGN, dr.GetInt32("NMINNOOFSIGN"));

                        }
                        else if (dr.GetString("HOLDERFLAG").Contains("Third"))
                        {

                            // Same joining rule, written into the third-holder fields.
                            modAccountOpening.CTHPOAID = string.IsNullOrWhiteSpace(modAccountOpening.CTHPOAID) ? dr.GetString("CPOAID") : string.Format("{0}|{1}", modAccountOpening.CTHPOAID, dr.GetString("CPOAID"));
                            modAccountOpening.CTHPOANAME = string.IsNullOrWhiteSpace(modAccountOpening.CTHPOANAME) ? dr.GetString("CPOANAME") : string.Format("{0}|{1}", modAccountOpening.CTHPOANAME, dr.GetString("CPOANAME"));
                            modAccountOpening.CTHPOATYPE = string.IsNullOrWhiteSpace(modAccountOpening.CTHPOATYPE) ? dr.GetString("POATYPE") : string.Format("{0}|{1}", modAccountOpening.CTHPOATYPE, dr.GetString("POATYPE"));
                            modAccountOpening.CTHSIGNTYPE = string.IsNullOrWhiteSpace(modAccountOpening.CTHSIGNTYPE) ? dr.GetString("CSIGNTYPE") : string.Format("{0}|{1}", modAccountOpening.CTHSIGNTYPE, dr.GetString("CSIGNTYPE"));
                            modAccountOpening.CTHPOASTATUS = string.IsNullOrWhiteSpace(modAccountOpening.CTHPOASTATUS) ? dr.GetString("CPOASTATUS") : string.Format("{0}|{1}", modAccountOpening.CTHPOASTATUS, dr.GetString("CPOASTATUS"));
                            modAccountOpening.NTHMINNOOFSIGN = string.IsNullOrWhiteSpace(Convert.ToString(modAccountOpening.NTHMINNOOFSIGN)) ? Convert.ToString(dr.GetInt32("NMINNOOFSIGN")) : string.Format("{0}|{1}", modAccountOpening.NTHMINNOOFSIGN, dr.GetInt32("NMINNOOFSIGN"));


                        }
                    }
                    else
                    {
                        // Any error here is swallowed, so fields assigned before the failing
                        // column keep their new values.
                        try
                        {
                            // Only ID, name, type and minimum signatures are set in this branch;
                            // CSIGNTYPE and CPOASTATUS keep whatever they held before.
                            modAccountOpening.CPOAID = dr.GetString("CPOAID");
                            modAccountOpening.CPOANAME = dr.GetString("CPOANAME");
                            modAccountOpening.CPOATYPE = dr.GetString("POATYPE");
                            modAccountOpening.NMINNOOFSIGN = Convert.ToString(dr.GetInt32("NMINNOOFSIGN"));
                        }
                        catch (Exception)
                        {


                        }
                    }
                }



            }

        }

    }
}
