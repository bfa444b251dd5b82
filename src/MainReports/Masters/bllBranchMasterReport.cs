/*
 * Produces the branch, family, courier and client master reports. getMasterReport picks one by the
 * requested ReportName, and each builder loads a DataTable through dalBranchMasterReport, maps its
 * rows to model objects and returns them serialized by Serialization.Server.Serialize. For a null
 * or empty table, the branch, family and courier builders send "Record Not Found" through
 * ExceptionFormating.SendException, while the client builder returns an empty list instead. For
 * branch logins, each builder writes a hit log entry of method name, list type and row count.
 * FormatCode is the shared helper that joins up to three fields with slashes.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

using DataAccessLayer.MainReports;

using Serialization;

using Model;
using Model.User;
using Model.Masters;
using Model.MainReports.Masters;
using Model.Settings;

namespace BusinessLogicLayer.MainReports.Masters
{
    public class bllBranchMasterReport
    {
        /// <summary>
        /// This user is passed to every dalBranchMasterReport created here, and its IsBranchLogin
        /// and LoginName drive the hit log.
        /// </summary>
        public modUsers CurModUser { get; set; }

        public bllBranchMasterReport(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Dispatches on ReportName to one of four builders. Any other value returns null rather
        /// than a serialized result.
        /// </summary>
        public modZipClass getMasterReport(modBranchMasterReport vmodBranchMasterReport)
        {
            if (vmodBranchMasterReport.ReportName == ReportName.branchMaster)
                return getBranchDetails(vmodBranchMasterReport);
            else if (vmodBranchMasterReport.ReportName == ReportName.familyMaster)
                return getFamilyDetails(vmodBranchMasterReport);
            else if (vmodBranchMasterReport.ReportName == ReportName.courierMaster)
                return getCourierDetails(vmodBranchMasterReport);
            else if (vmodBranchMasterReport.ReportName == ReportName.clientMaster)
                return getClientMaster(vmodBranchMasterReport);
            else return null;
        }
        /// <summary>
        /// GetBranchMasterReport
        /// </summary>
        /// <param name="vmodBranchMasterReport"></param>
        /// <returns></returns>

        public modZipClass getBranchDetails(modBranchMasterReport vmodBranchMasterReport)
        {
            // Each call creates its own DAL object bound to CurModUser, and nothing is kept
            // between reports in this class.
            dalBranchMasterReport dalBranchMasterReport = new dalBranchMasterReport(CurModUser);

            DataTable dtBranch = dalBranchMasterReport.getBranchDetails(vmodBranchMasterReport);
            // A null table and an empty one are reported with the same "Record Not Found" message.
            if (dtBranch == null)
                Model.ExceptionFormating.SendException("Record Not Found");
            if (dtBranch.Rows.Count == 0)
                Model.ExceptionFormating.SendException("Record Not Found");
            

            List<modBranch> lstBranch = new List<modBranch>();
            // Each branch row is flattened for display. The three address lines are joined with
            // single spaces, so blank lines leave extra spaces: "A", "", "" gives "A  ".
            // CBRANCHCITY carries city/state/country and CBRANCHPHONE1 carries phone/fax/email
            // through FormatCode. The list is sorted by branch code.
            lstBranch = (from DataRow dr in dtBranch.Rows
                         select new modBranch()
                         {
                             CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                             CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                             CBRANCHADDRESS1 = string.Format("{0} {1} {2}", dr.GetString("CBRANCHADDRESS1"), dr.GetString("CBRANCHADDRESS2"), dr.GetString("CBRANCHADDRESS3")),
                             CBRANCHCITY = FormatCode(dr.GetString("CBRANCHCITY"), dr.GetString("CBRANCHSTATE"), dr.GetString("CBRANCHCOUNTRY")),
                             CBRANCHPHONE1 = FormatCode(dr.GetString("CBRANCHPHONE1"), dr.GetString("CBRANCHFAX"), dr.GetString("CBRANCHEMAIL"))
                         }).OrderBy(p => p.CBRANCHCODE).ToList();

                       // The log text is the method name, the list type's full name and the row
                       // count, separated by newlines. GetCurrentMethod reports getBranchDetails
                       // here.
                       if(CurModUser.IsBranchLogin)    
            { var strLog = string.Format("{1}{0}{2}{0}{3}",
                                   Environment.NewLine,
                                   MethodBase.GetCurrentMethod().Name,
                                   lstBranch.GetType().FullName,
                                   lstBranch.Count
                                   );
            bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLog);
            }
               

            // The serialized modZipClass is what the caller receives, with the branch list already
            // sorted.
            return Serialization.Server.Serialize(lstBranch);

        }
        /// <summary>
        /// Follows the same flow as getBranchDetails for families, except that the address lines
        /// are also joined by FormatCode with slashes and the list is sorted by family code.
        /// </summary>
        public modZipClass getFamilyDetails(modBranchMasterReport vmodBranchMasterReport)
        {
            dalBranchMasterReport dalBranchMasterReport = new dalBranchMasterReport(CurModUser);

            DataTable dtFamily = dalBranchMasterReport.getFamilyDetails(vmodBranchMasterReport);
            if (dtFamily== null)
                Model.ExceptionFormating.SendException("Record Not Found");
            if (dtFamily.Rows.Count == 0)
                Model.ExceptionFormating.SendException("Record Not Found");

            List<modFamilyMaster> lstFamily = new List<modFamilyMaster>();
            // CADDRESS1 receives all three address lines and CCITY receives city/state/country,
            // each skipping blank parts. For example, "Pune", "", "India" becomes "Pune/India".
            lstFamily = (from DataRow dr in dtFamily.Rows
                         select new modFamilyMaster()
                         {
                             CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                             CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                             CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                             CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                             CADDRESS1 = FormatCode(dr.GetString("CADDRESS1"), dr.GetString("CADDRESS2"), dr.GetString("CADDRESS3")),
                             CCITY = FormatCode(dr.GetString("CCITY"), dr.GetString("CSTATE"), dr.GetString("CCOUNTRY"))

                         }).OrderBy(p => p.CFAMILYCODE).ToList();

            // Only branch logins write the hit log; other users produce no log entry.
            if (CurModUser.IsBranchLogin)
            {
                var strLog = string.Format("{1}{0}{2}{0}{3}",
                                           Environment.NewLine,
                                           MethodBase.GetCurrentMethod().Name,
                                           lstFamily.GetType().FullName,
                                           lstFamily.Count
                                           );
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLog);
            }
            return Serialization.Server.Serialize(lstFamily);

        }
        /// <summary>
        /// Unlike the other builders, this one makes no null or empty check, and an empty table
        /// yields a serialized empty list from getClientDetails.
        /// </summary>
        public modZipClass getClientMaster(modBranchMasterReport vmodBranchMasterReport)
        {
           
            DataTable ocClientMaster = new DataTable();
            dalBranchMasterReport dalBranchMasterReport = new dalBranchMasterReport(CurModUser);
            ocClientMaster = dalBranchMasterReport.getClientDetails(vmodBranchMasterReport);

            List<modClientMaster> lstClient = getClientDetails(ocClientMaster);

            return Serialization.Server.Serialize(lstClient);
            
        }
         /// <summary>
         /// Maps every client row to a modClientMaster column by column. On zero rows, it returns
         /// the empty list created at the start rather than null.
         /// </summary>
         private List<modClientMaster> getClientDetails(DataTable clientMaster)
        {
            List<modClientMaster> lstclient = new List<modClientMaster>();
            if (clientMaster.Rows.Count > 0)
            {
                // Most columns go straight through GetString, GetInt32 or GetNullableDateTime, but
                // the account opening date uses GetDateTime. CNOMINEEMINOR and CSPEEDEPASSUSER
                // read the raw value: DBNull or an empty string gives "N", and anything else is
                // trimmed. So " Y " gives "Y", while a value of only spaces passes the check and
                // trims to an empty string. CFORCORRFLAG becomes "N" when GetString returns null
                // or empty.
                lstclient = (from DataRow dr in clientMaster.Rows
                             select new modClientMaster()
                             {
                                 CDPINTERNALREFERENCENO = dr.GetString("CDPINTERNALREFERENCENO"),
                                 CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                                 CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                 CCLIENTSTATUS = dr.GetString("CCLIENTSTATUS"),
                                 NCUSTOMERSTATUSCODE = dr.GetInt32("NCUSTOMERSTATUSCODE"),
                                 NCUSTOMERSUBSTATUSCODE = dr.GetInt32("NCUSTOMERSUBSTATUSCODE"),
                                 NCUSTOMERCATEGORYCODE = dr.GetInt32("NCUSTOMERCATEGORYCODE"),
                                 CCUSTOMERSTATUS = dr.GetString("CCUSTOMERSTATUS"),
                                 CUSTOMERSUBSTATUS = dr.GetString("CUSTOMERSUBSTATUS"),
                                 CCUSTOMERCATEGORY = dr.GetString("CCUSTOMERCATEGORY"),
                                 CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                                 CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                                 CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                 CCLIENTSHORTNAME = dr.GetString("CCLIENTSHORTNAME"),
                                 CFATHERHUSBANDNAME = dr.GetString("CFATHERHUSBANDNAME"),
                                 CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                                 CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                                 CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                                 CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                                 CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                                 CCLIENTTELEPHONENO = dr.GetString("CCLIENTTELEPHONENO"),
                                 CCLIENTFAXNO = dr.GetString("CCLIENTFAXNO"),
                                 CCLIENTMOBILENO = dr.GetString("CCLIENTMOBILENO"),
                                 CSMSFLAG = dr.GetString("CSMSFLAG"),
                                 CPOAFLAG = dr.GetString("CPOAFLAG"),
                                 CEMAILADDRESS = dr.GetString("CEMAILADDRESS"),
                                 CITPANNUMBER = dr.GetString("CITPANNUMBER"),
                                 CTAXDEDUCTIONSTATUS = dr.GetString("CTAXDEDUCTIONSTATUS"),
                                 CSEBIROCREGISTRATIONNO = dr.GetString("CSEBIROCREGISTRATIONNO"),
                                 CRBIREFERENCENO = dr.GetString("CRBIREFERENCENO"),
                                 DRBIAPPROVALDATE = dr.GetNullableDateTime("DRBIAPPROVALDATE"),
                                 CSTANDINGINSTRUCTION = dr.GetString("CSTANDINGINSTRUCTION"),
                                 CMINOR = dr.GetString("CMINOR"),
                                 CLIENTDOB = dr.GetNullableDateTime("CLIENTDOB"),
                                 NCUSTOMEROCCUPATION = dr.GetInt32("NCUSTOMEROCCUPATION"),
                                 CCUSTOMEROCCUPATIONTYPE = dr.GetString("CCUSTOMEROCCUPATIONTYPE"),
                                 CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                                 CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                                 CBENSTATUSCHANGEREASON = dr.GetString("CBENSTATUSCHANGEREASON"),
                                 CCORRESPONDINGBPID = dr.GetString("CCORRESPONDINGBPID"),
                                 CMAPIN = dr.GetString("CMAPIN"),
                                 DACCOUNTOPENINGDATE = dr.GetDateTime("DACCOUNTOPENINGDATE"),
                                 DACCOUNTCLOSUREDATE = dr.GetNullableDateTime("DACCOUNTCLOSUREDATE"),
                                 CBANKACCOUNTNUMBER = dr.GetString("CBANKACCOUNTNUMBER"),
                                 NBANKACCOUNTTYPE = dr.GetInt32("NBANKACCOUNTTYPE"),
                                 CBANKACCOUNTTYPEDESC = dr.GetString("CBANKACCOUNTTYPEDESC"),
                                 CBANKNAME = dr.GetString("CBANKNAME"),
                                 CBANKADDRESS1 = dr.GetString("CBANKADDRESS1"),
                                 CBANKADDRESS2 = dr.GetString("CBANKADDRESS2"),
                                 CBANKADDRESS3 = dr.GetString("CBANKADDRESS3"),
                                 CBANKADDRESS4 = dr.GetString("CBANKADDRESS4"),
                                 CBANKPINCODE = dr.GetString("CBANKPINCODE"),
                                 CBANKMICRCODE = dr.GetString("CBANKMICRCODE"),
                                 CSECONDHOLDERNAME = dr.GetString("CSECONDHOLDERNAME"),
                                 CSHFATHERHUSBANDNAME = dr.GetString("CSHFATHERHUSBANDNAME"),
                                 CSHITPANNUMBER = dr.GetString("CSHITPANNUMBER"),
                                 CSHMAPIN = dr.GetString("CSHMAPIN"),
                                 CSHMOBILENO = dr.GetString("CSHMOBILENO"),
                                 CSHSMSFLAG = dr.GetString("CSHSMSFLAG"),
                                 CSHEMAIL = dr.GetString("CSHEMAIL"),
                                 CTHIRDHOLDERNAME = dr.GetString("CTHIRDHOLDERNAME"),
                                 CTHFATHERHUSBANDNAME = dr.GetString("CTHFATHERHUSBANDNAME"),
                                 CTHITPANNUMBER = dr.GetString("CTHITPANNUMBER"),
                                 CTHMAPIN = dr.GetString("CTHMAPIN"),
                                 CTHMOBILENO = dr.GetString("CTHMOBILENO"),
                                 CTHSMSFLAG = dr.GetString("CTHSMSFLAG"),
                                 CTHEMAIL = dr.GetString("CTHEMAIL"),
                                 CNOMINEENAME = dr.GetString("CNOMINEENAME"),
                                 CNOMINEEADDRESS1 = dr.GetString("CNOMINEEADDRESS1"),
                                 CNOMINEEADDRESS2 = dr.GetString("CNOMINEEADDRESS2"),
                                 CNOMINEEADDRESS3 = dr.GetString("CNOMINEEADDRESS3"),
                                 CNOMINEEADDRESS4 = dr.GetString("CNOMINEEADDRESS4"),
                                 CNOMINEEPINCODE = dr.GetString("CNOMINEEPINCODE"),
                                 CNOMINEEMINOR = Convert.ToString(dr["CNOMINEEMINOR"]) != string.Empty && dr["CNOMINEEMINOR"] != DBNull.Value ? Convert.ToString(dr["CNOMINEEMINOR"].ToString().Trim()) : "N",
                                 CGUARDIANNAME = dr.GetString("CGUARDIANNAME"),
                                 CGUARDIANADDRESS1 = dr.GetString("CGUARDIANADDRESS1"),
                                 CGUARDIANADDRESS2 = dr.GetString("CGUARDIANADDRESS2"),
                                 CGUARDIANADDRESS3 = dr.GetString("CGUARDIANADDRESS3"),
                                 CGUARDIANADDRESS4 = dr.GetString("CGUARDIANADDRESS4"),
                                 CGUARDIANPINCODE = dr.GetString("CGUARDIANPINCODE"),
                                 CFORCORRADDRESS1 = dr.GetString("CFORCORRADDRESS1"),
                                 CFORCORRADDRESS2 = dr.GetString("CFORCORRADDRESS2"),
                                 CFORCORRADDRESS3 = dr.GetString("CFORCORRADDRESS3"),
                                 CFORCORRADDRESS4 = dr.GetString("CFORCORRADDRESS4"),
                                 CFORCORRPINCODE = dr.GetString("CFORCORRPINCODE"),
                                 CFORCORRPHONENO = dr.GetString("CFORCORRPHONENO"),
                                 CFORCORRFAXNO = dr.GetString("CFORCORRFAXNO"),
                                 CFORCORRFLAG = string.IsNullOrEmpty(dr.GetString("CFORCORRFLAG")) ? "N": dr.GetString("CFORCORRFLAG") ,
                                 CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION"),
                                 NAUTHORISEDSIGN = dr.GetInt32("NAUTHORISEDSIGN"),
                                 NSHAUTHORISEDSIGN = dr.GetInt32("NSHAUTHORISEDSIGN"),
                                 NTHAUTHORISEDSIGN = dr.GetInt32("NTHAUTHORISEDSIGN"),
                                 DGUARDIANDOB = dr.GetNullableDateTime("DGUARDIANDOB"),
                                 DNOMINEEMINORDOB = dr.GetNullableDateTime("DNOMINEEMINORDOB"),
                                 CMAKER = dr.GetString("CMAKER"),
                                 CSTATUSFLAG = dr.GetString("CSTATUSFLAG"),
                                 CSPEEDEPASSUSER = Convert.ToString(dr["CSPEEDEPASSUSER"]) != string.Empty && dr["CSPEEDEPASSUSER"]!=DBNull.Value ? Convert.ToString(dr["CSPEEDEPASSUSER"].ToString().Trim()) : "N",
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
                                 CRGESS = dr.GetString("CRGESS"),
                                 CBSDA = dr.GetString("CBSDA"),
                                 CAADHAARCARD = dr.GetString("CAADHAARCARD"),
                                 CSHAADHAARCARD = dr.GetString("CSHAADHAARCARD"),
                                 CTHAADHAARCARD = dr.GetString("CTHAADHAARCARD"),
                                 CCOMMODITYFLAG = dr.GetString("CCOMMODITYFLAG")
                             }).ToList();

                // Because the log call sits inside the Rows.Count check, the hit log is written
                // only when rows were mapped, and an empty client report leaves no entry.
                if (CurModUser.IsBranchLogin)
                {
                    var strLog = string.Format("{1}{0}{2}{0}{3}",
                                               Environment.NewLine,
                                               MethodBase.GetCurrentMethod().Name,
                                               lstclient.GetType().FullName,
                                               lstclient.Count
                                               );
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLog);
                }
            }
            return lstclient;
        }
         /// <summary>
         /// For couriers, a null or empty table sends "Record Not Found"; otherwise the rows are
         /// mapped without sorting.
         /// </summary>
         public modZipClass getCourierDetails(modBranchMasterReport vmodBranchMasterReport)
         {
             // lstCourier stays null unless the table has rows, in which case it is replaced by
             // the query result below.
             List<modCourierMaster> lstCourier = null;
             DataTable dtCourier = new DataTable();
             dalBranchMasterReport dalBranchMasterReport = new dalBranchMasterReport(CurModUser);
             dtCourier = dalBranchMasterReport.getCourierDetails(vmodBranchMasterReport);
             if (dtCourier == null)
                 Model.ExceptionFormating.SendException("Record Not Found");
             if (dtCourier.Rows.Count == 0)
                 Model.ExceptionFormating.SendException("Record Not Found");
             if (dtCourier.Rows.Count > 0)
             {
                 lstCourier = new List<modCourierMaster>();
                 // CCOURIERADDRESS1 joins the three address lines and the city with single spaces.
                 // CCOURIERPHONE1 combines phone, fax and e-mail through FormatCode, so "P", "",
                 // "E" gives "P/E".
                 lstCourier = (from DataRow dr in dtCourier.Rows
                               select new modCourierMaster()
                               {
                                   CCOURIERCODE = dr.GetString("CCOURIERCODE"),
                                   CCOURIERNAME = dr.GetString("CCOURIERNAME"),
                                   CCOURIERADDRESS1 = string.Format("{0} {1} {2} {3}", dr.GetString("CCOURIERADDRESS1"), dr.GetString("CCOURIERADDRESS2"), dr.GetString("CCOURIERADDRESS3"), dr.GetString("CCOURIERCITY")),
                                   CCOURIERPHONE1 = FormatCode(dr.GetString("CCOURIERPHONE1"), dr.GetString("CCOURIERFAX"), dr.GetString("CCOURIEREMAIL"))
                               }).ToList();

                       // As in the client report, the log is written only after rows were mapped
                       // and only for branch logins.
                       if(CurModUser.IsBranchLogin )    
                {   
                       var strLog = string.Format("{1}{0}{2}{0}{3}",
                                              Environment.NewLine,
                                              MethodBase.GetCurrentMethod().Name,
                                              lstCourier.GetType().FullName,
                                              lstCourier.Count
                                              );
                       bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLog);
                       }
           }
            return Serialization.Server.Serialize(lstCourier);
        }

         /// <summary>
         /// Joins up to three values with "/", dropping any that are null, empty or whitespace. The
         /// separator is added before the second and third parts regardless of the first. So ("",
         /// "MH", "India") gives "/MH/India", ("Pune", " ", "India") gives "Pune/India", and three
         /// blanks give an empty string.
         /// </summary>
         private string FormatCode(string str1, string str2, string str3)
         {
             string strCode = String.Empty;
             if (!String.IsNullOrWhiteSpace(str1))
                 strCode = str1;
             if (!String.IsNullOrWhiteSpace(str2))
                 strCode = strCode + "/" + str2;
             if (!String.IsNullOrWhiteSpace(str3))
                 strCode = strCode + "/" + str3;

             return strCode;
         }

    }
}
