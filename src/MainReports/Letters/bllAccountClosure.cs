/*
 * Builds account-closure data for letters and reports. Each method asks dalAccountClosure for a
 * DataTable, maps the rows into model objects, and returns them either zipped through
 * ZipWithSerialization or in a dictionary for a report. Every data call creates a new
 * dalAccountClosure from CurModUser, so that property must be set before any method runs; the
 * constructor does this. The two detail methods sort rows by CCLIENTBOID and pass the sorted copy
 * to FillAccountClosure, whose ApplyIndex numbers each distinct BOID with counters kept in
 * instance fields. For branch logins, each list-building method also writes a hit-log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

using System.Data;

using Model;
using Model.Settings;
using Model.User;
using Model.Masters;
using Model.MainReports;
using Model.MainReports.Letters;

using DataAccessLayer.MainReports.Letters;

namespace BusinessLogicLayer.MainReports.Letters
{
    /// <summary>
    /// An instance keeps the ApplyIndex counters across calls, so serial numbers start at 1 only on
    /// the first detail call made through a new instance.
    /// </summary>
    public sealed class bllAccountClosure
    {

        #region Property
        /// <summary>
        /// User context handed to every dalAccountClosure this class creates; its IsBranchLogin and
        /// LoginName decide whether a hit-log entry is written and under which name.
        /// </summary>
        public modUsers CurModUser { get; set; }
        #endregion

        #region Variable
        /// <summary>
        /// _OldBOID is the last BOID that ApplyIndex numbered and _OldIndex is the number it
        /// received. They start as null and 0 and are never reset, so numbering carries on across
        /// calls on the same instance.
        /// </summary>
        private string _OldBOID; private int _OldIndex;
        /// <summary>
        /// Next number for ApplyIndex to hand out. It starts at 1 and moves in step with _OldIndex,
        /// staying one ahead of it.
        /// </summary>
        private int _CurrentIndex = 1;

        #endregion
        /// <summary>
        /// Only stores the user; the numbering fields keep their initial values until the first
        /// detail call.
        /// </summary>
        public bllAccountClosure(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Returns the DP status lookup list, made of code and description pairs, zipped for
        /// transport.
        /// </summary>
        public modZipClass getDPStatus()
        {
            List<modClientStatusMaster> oModAccountClosureDPStatus = null;

            DataTable oDataTable = new dalAccountClosure(CurModUser).getDPStatus();

            if (oDataTable == null) ExceptionFormating.SendMessage("Record Not Found");

            // With zero rows the message is sent and the mapping is skipped, so the list handed to
            // ZipWithSerialization is still null.
            if (oDataTable.Rows.Count == 0) ExceptionFormating.SendMessage("Record Not Found");

            else
            {
                oModAccountClosureDPStatus = new List<modClientStatusMaster>();

                // One modClientStatusMaster per row, taken from the CDPSTATUS and
                // CDPSTATUSDESCRIPTION columns in the table's row order.
                oModAccountClosureDPStatus = (from DataRow dr in oDataTable.Rows
                                              select new modClientStatusMaster
                                             {
                                                 CDPSTATUS = dr.GetString("CDPSTATUS"),
                                                 CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION")

                                             }).ToList();



                // Only branch logins are logged. The message has three lines: the method name, the
                // full type name of the list, and its count. For five statuses that is
                // getDPStatus, then the generic List type name, then 5.
                if (CurModUser.IsBranchLogin)
                {
                    string HitLogMesssage = string.Format("{1}{0}{2}{0}{3}",
                                                          Environment.NewLine,
                                                          MethodBase.GetCurrentMethod().Name,
                                                          oModAccountClosureDPStatus.GetType().FullName,
                                                          oModAccountClosureDPStatus.Count
                                                          );

                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, HitLogMesssage);
                }
            }

            return oModAccountClosureDPStatus.ZipWithSerialization();
        }

        /// <summary>
        /// Returns one modFromToDate per row, filled from the AccountDate column and zipped. It
        /// uses the parameterless DAL call, not the overload that takes AccountClosureParam.
        /// </summary>
        public modZipClass getAccountClosureDateList()
        {
            List<modFromToDate> olstDate = null;

            DataTable oDataTable = new dalAccountClosure(CurModUser).getAccountClosureDetails();

            if (oDataTable == null) ExceptionFormating.SendMessage("Record Not Found");

            // As in getDPStatus, an empty table leaves olstDate null when it is zipped.
            if (oDataTable.Rows.Count == 0) ExceptionFormating.SendMessage("Record Not Found");

            else
            {
                olstDate = new List<modFromToDate>();
                // Only the Date property is set from each row; the row order from the DAL is kept.
                olstDate = (from DataRow dr in oDataTable.Rows
                            select new modFromToDate
                            {
                                Date = dr.GetDateTime("AccountDate")

                            }).ToList();



                // Same three-line hit-log format as getDPStatus, with getAccountClosureDateList as
                // the method name and the date count.
                if (CurModUser.IsBranchLogin)
                {
                    string HitLogMesssage = string.Format("{1}{0}{2}{0}{3}",
                                                          Environment.NewLine,
                                                          MethodBase.GetCurrentMethod().Name,
                                                          olstDate.GetType().FullName,
                                                          olstDate.Count
                                                          );

                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, HitLogMesssage);
                }
            }

            return olstDate.ZipWithSerialization();
        }



        public DataSet getClientDetails(AccountClosureParam vAccountClosureParam)
        {
            DataSet oDataSet = new DataSet();
            return oDataSet;
        }


        /// <summary>
        /// Fetches closure rows for the given parameters, numbers and maps them, and returns them
        /// zipped inside a ListContainer.
        /// </summary>
        public modZipClass getAccountClosureDetails(AccountClosureParam vAccountClosureParam)
        {
            ListContainer oListContainer = new ListContainer();
            List<modAccountClosure> oAccountClosure = new List<modAccountClosure>();

            DataTable oDataTable = new dalAccountClosure(CurModUser).getAccountClosureDetails(vAccountClosureParam);
            // The table is named tblClientDetails before it is sorted and mapped.
            oDataTable.TableName = "tblClientDetails";

            {

                // The mapping runs only when rows exist; otherwise the container stays empty.
                if (oDataTable.Rows.Count > 0)
                {
                    // Sorting by CCLIENTBOID places rows with the same BOID next to each other.
                    // ApplyIndex needs this because it only compares a row with the one before it.
                    // Unsorted BOIDs A, B, A would get 1, 2, 3, while sorted A, A, B get 1, 1, 2.
                    oDataTable.DefaultView.Sort = "CCLIENTBOID";
                    // ToTable builds a new table in the view's sorted order; reading
                    // oDataTable.Rows directly would ignore the sort.
                    oAccountClosure = FillAccountClosure(oDataTable.DefaultView.ToTable());

                    // The list is wrapped as the single element of an object array, so the
                    // container holds exactly one collection.
                    oListContainer.AddCollection(new object[] { oAccountClosure });
                }
            }

            // Runs after the mapping step either way. With zero rows, the empty container is
            // zipped and returned after the message is sent.
            if (oDataTable != null && oDataTable.Rows.Count == 0) ExceptionFormating.SendMessage("Account Closure Details Does Not Exist.");

            return oListContainer.ZipWithSerialization();

        }

        /// <summary>
        /// Same retrieval, sorting and numbering as getAccountClosureDetails. Instead of zipping,
        /// it returns the list under the key AccountClosure in a new dictionary for the report.
        /// </summary>
        public Dictionary<string, object> getAccountClosureXtraReport(AccountClosureParam vAccountClosureParam)
        {
            Dictionary<string, object> mediatorDictionary = new Dictionary<string, object>();
            List<modAccountClosure> oAccountClosure = new List<modAccountClosure>();


            DataTable oDataTable = new dalAccountClosure(CurModUser).getAccountClosureDetails(vAccountClosureParam);
            oDataTable.TableName = "tblClientDetails";

            {
                if (oDataTable.Rows.Count > 0)
                {

                    // The sort is needed here for the same reason as in getAccountClosureDetails:
                    // ApplyIndex groups only adjacent equal BOIDs.
                    oDataTable.DefaultView.Sort = "CCLIENTBOID";
                    oAccountClosure = FillAccountClosure(oDataTable.DefaultView.ToTable());
                    
                }
            }
            // Covers both the empty list created up front and a null result from
            // FillAccountClosure. The AccountClosure key is still added afterwards.
            if (oAccountClosure == null || oAccountClosure.Count == 0) ExceptionFormating.SendMessage("Record not found");

            mediatorDictionary.Add("AccountClosure", oAccountClosure);


            return mediatorDictionary;


        }








        #region Private Functions


        /// <summary>
        /// Gives each run of equal BOIDs one serial number. Trace from a fresh instance with rows
        /// A, A, B: A differs from null, so _OldBOID becomes A, _OldIndex becomes 1, 1 is returned
        /// and _CurrentIndex moves to 2. The second A matches and returns _OldIndex, 1. B stores B,
        /// sets _OldIndex to 2 and returns 2.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            // A repeat of the previous BOID reuses its number and changes no state.
            if (currentBOID == _OldBOID)
                return _OldIndex;
            _OldBOID = currentBOID;
            _OldIndex++;
            // Post-increment returns the current value and then advances it, which keeps
            // _CurrentIndex one ahead of _OldIndex.
            return _CurrentIndex++;


        }
        /// <summary>
        /// Turns each row into a modAccountClosure and returns null for an empty table. ToList runs
        /// the select once per row in table order, so ApplyIndex sees the rows in their sorted
        /// sequence.
        /// </summary>
        private List<modAccountClosure> FillAccountClosure(DataTable vDataTable)
        {
            List<modAccountClosure> oAccountClosureList = null;

            if (vDataTable.Rows.Count == 0) return null;
            {

                // Most columns are copied one to one. ADDRESS, CORRESPONDINGADDRESS and
                // BANKADDRESS join four address lines with single spaces, so blank lines leave
                // extra spaces: '12 Main St', 'Block B', '', '' becomes '12 Main St Block B  '.
                // For the five CCLIENTADDRESS and pincode fields, a CFORCORRFLAG of exactly N
                // takes the client's own lines. Any other flag, including null, takes the
                // correspondence lines instead. Field<string> yields null for a DBNull cell.
                oAccountClosureList = (from DataRow dr in vDataTable.Rows
                                       select new modAccountClosure
                               {
                                   // INDEX is the first field set for each row, and its value
                                   // depends on rows arriving grouped by CCLIENTBOID.
                                   INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                                   CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                   CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                   ADDRESS = string.Format("{0} {1} {2} {3}", dr.GetString("CCLIENTADDRESS1"), dr.GetString("CCLIENTADDRESS2"), dr.GetString("CCLIENTADDRESS3"), dr.GetString("CCLIENTADDRESS4")),
                                   CCLIENTADDRESS1 = dr.Field<string>("CFORCORRFLAG") == "N" ? dr.Field<string>("CCLIENTADDRESS1") : dr.Field<string>("CFORCORRADDRESS1"),
                                   CCLIENTADDRESS2 = dr.Field<string>("CFORCORRFLAG") == "N" ? dr.Field<string>("CCLIENTADDRESS2") : dr.Field<string>("CFORCORRADDRESS2"),
                                   CCLIENTADDRESS3 = dr.Field<string>("CFORCORRFLAG") == "N" ? dr.Field<string>("CCLIENTADDRESS3") : dr.Field<string>("CFORCORRADDRESS3"),
                                   CCLIENTADDRESS4 = dr.Field<string>("CFORCORRFLAG") == "N" ? dr.Field<string>("CCLIENTADDRESS4") : dr.Field<string>("CFORCORRADDRESS4"),
                                   CCLIENTPINCODE = dr.Field<string>("CFORCORRFLAG") == "N" ? dr.Field<string>("CCLIENTPINCODE") : dr.Field<string>("CFORCORRPINCODE"),
                                   CTAXDEDUCTIONSTATUS = dr.GetString("CTAXDEDUCTIONSTATUS"),
                                   CITPANNUMBER = dr.GetString("CITPANNUMBER"),
                                   CFORCORRPHONENO = dr.GetString("CFORCORRPHONENO"),
                                   CEMAILADDRESS = dr.GetString("CEMAILADDRESS"),
                                   CDPINTERNALREFERENCENO = dr.GetString("CDPINTERNALREFERENCENO"),
                                   CCLIENTTELEPHONENO = dr.GetString("CCLIENTTELEPHONENO"),
                                   CCLIENTFAXNO = dr.GetString("CCLIENTFAXNO"),
                                   CSECONDHOLDERNAME = dr.GetString("CSECONDHOLDERNAME"),
                                   DACCOUNTCLOSUREDATE = dr.GetNullableDateTime("DACCOUNTCLOSUREDATE"),
                                   CTHIRDHOLDERNAME = dr.GetString("CTHIRDHOLDERNAME"),
                                   CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION"),
                                   CCUSTOMERSTATUS = dr.GetString("CCUSTOMERSTATUS"),
                                   CCLIENTMOBILENO = dr.GetString("CCLIENTMOBILENO"),
                                   DACCOUNTOPENINGDATE = dr.GetNullableDateTime("DACCOUNTOPENINGDATE"),
                                   NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                                   CUSTOMERSUBSTATUS = dr.GetString("CUSTOMERSUBSTATUS"),
                                   CCUSTOMERCATEGORY = dr.GetString("CCUSTOMERCATEGORY"),
                                   CORRESPONDINGADDRESS = string.Format("{0} {1} {2} {3}", dr.GetString("CFORCORRADDRESS1"), dr.GetString("CFORCORRADDRESS2"), dr.GetString("CFORCORRADDRESS3"), dr.GetString("CFORCORRADDRESS4")),
                               CFORCORRADDRESS1 = dr.GetString("CFORCORRADDRESS1"),
                               CFORCORRADDRESS2 = dr.GetString("CFORCORRADDRESS2"),
                               CFORCORRADDRESS3 = dr.GetString("CFORCORRADDRESS3"),
                               CFORCORRADDRESS4 = dr.GetString("CFORCORRADDRESS4"),
                               CFORCORRPINCODE = dr.GetString("CFORCORRPINCODE"),
                               CFORCORRFAXNO = dr.GetString("CFORCORRFAXNO"),
                               CBANKACCOUNTTYPEDESC = dr.GetString("CBANKACCOUNTTYPEDESC"),
                               CBANKACCOUNTNUMBER = dr.GetString("CBANKACCOUNTNUMBER"),
                               CBANKMICRCODE = dr.GetString("CBANKMICRCODE"),
                               CBANKNAME = dr.GetString("CBANKNAME"),
                               BANKADDRESS = string.Format("{0} {1} {2} {3}", dr.GetString("CBANKADDRESS1"), dr.GetString("CBANKADDRESS2"), dr.GetString("CBANKADDRESS3"), dr.GetString("CBANKADDRESS4")),
                               CBANKADDRESS1 = dr.GetString("CBANKADDRESS1"),
                               CBANKADDRESS2 = dr.GetString("CBANKADDRESS2"),
                               CBANKADDRESS3 = dr.GetString("CBANKADDRESS3"),
                               CBANKADDRESS4 = dr.GetString("CBANKADDRESS4"),
                               CBANKPINCODE = dr.GetString("CBANKPINCODE"),
                               CSEBIROCREGISTRATIONNO = dr.GetString("CSEBIROCREGISTRATIONNO"),
                               CRBIREFERENCENO = dr.GetString("CRBIREFERENCENO"),
                               DRBIAPPROVALDATE = dr.GetNullableDateTime("DRBIAPPROVALDATE"),
                               CNOMINEENAME = dr.GetString("CNOMINEENAME"),
                               CNOMINEEADDRESS1 = dr.GetString("CNOMINEEADDRESS1"),
                               CNOMINEEADDRESS2 = dr.GetString("CNOMINEEADDRESS2"),
                               CNOMINEEADDRESS3 = dr.GetString("CNOMINEEADDRESS3"),
                               CNOMINEEADDRESS4 = dr.GetString("CNOMINEEADDRESS4"),
                               CNOMINEEPINCODE = dr.GetString("CNOMINEEPINCODE"),
                               CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                               CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                               CCLIENTSTATUS = dr.GetString("CCLIENTSTATUS"),
                               NCUSTOMERSTATUSCODE = dr.GetInt32("NCUSTOMERSTATUSCODE"),
                               CFORCORRFLAG = dr.GetString("CFORCORRFLAG"),
                               CCUSTOMEROCCUPATIONTYPE = dr.GetString("CCUSTOMEROCCUPATIONTYPE"),
                               CAADHAARCARD = dr.GetString("CAADHAARCARD"),
                               CSHAADHAARCARD = dr.GetString("CSHAADHAARCARD"),
                               CTHAADHAARCARD = dr.GetString("CTHAADHAARCARD"),
                               NAUTHORISEDSIGN = dr.GetInt32("NAUTHORISEDSIGN"),
                               NSHAUTHORISEDSIGN = dr.GetInt32("NSHAUTHORISEDSIGN"),
                               NTHAUTHORISEDSIGN = dr.GetInt32("NTHAUTHORISEDSIGN"),
                               NCUSTOMERSUBSTATUSCODE = dr.GetInt32("NCUSTOMERSUBSTATUSCODE"),
                               NCUSTOMERCATEGORYCODE = dr.GetInt32("NCUSTOMERCATEGORYCODE"),
                               CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                               CSMSFLAG = dr.GetString("CSMSFLAG"),
                               CPOAFLAG = dr.GetString("CPOAFLAG"),
                               CMINOR = dr.GetString("CMINOR"),
                               CLIENTDOB = dr.GetNullableDateTime("CLIENTDOB"),
                               NCUSTOMEROCCUPATION = dr.GetInt32("NCUSTOMEROCCUPATION"),
                               CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                               CCORRESPONDINGBPID = dr.GetString("CCORRESPONDINGBPID"),
                               CMAPIN = dr.GetString("CMAPIN"),
                               NBANKACCOUNTTYPE = dr.GetInt32("NBANKACCOUNTTYPE"),
                               CSHFATHERHUSBANDNAME = dr.GetString("CSHFATHERHUSBANDNAME"),
                               CCLIENTSHORTNAME = dr.GetString("CCLIENTSHORTNAME"),
                               CFATHERHUSBANDNAME = dr.GetString("CFATHERHUSBANDNAME"),
                               CSTANDINGINSTRUCTION = dr.GetString("CSTANDINGINSTRUCTION"),
                               CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                               CBENSTATUSCHANGEREASON = dr.GetString("CBENSTATUSCHANGEREASON"),
                               CSHITPANNUMBER = dr.GetString("CSHITPANNUMBER"),
                               CSHMAPIN = dr.GetString("CSHMAPIN"),
                               CSHMOBILENO = dr.GetString("CSHMOBILENO"),
                               CSHSMSFLAG = dr.GetString("CSHSMSFLAG"),
                               CSHEMAIL = dr.GetString("CSHEMAIL"),
                               CTHFATHERHUSBANDNAME = dr.GetString("CTHFATHERHUSBANDNAME"),
                               CTHITPANNUMBER = dr.GetString("CTHITPANNUMBER"),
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
                               NRATEOFINTEREST = dr.GetInt32("NRATEOFINTEREST"),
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
                               CCOMMODITYFLAG = dr.GetString("CCOMMODITYFLAG")
                                                }).ToList();

                // The hit-log entry for the detail methods is written here, so it names
                // FillAccountClosure as the method and counts the mapped rows.
                if (CurModUser.IsBranchLogin)
                {
                    string HitLogMesssage = string.Format("{1}{0}{2}{0}{3}",
                                                          Environment.NewLine,
                                                          MethodBase.GetCurrentMethod().Name,
                                                          oAccountClosureList.GetType().FullName,
                                                          oAccountClosureList.Count
                                                          );

                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, HitLogMesssage);
                }

                // The list keeps the input row order, so INDEX values rise in steps of one down
                // the list.
                return oAccountClosureList;

            }
        }
        #endregion
    }
}
