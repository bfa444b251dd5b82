/*
 * Builds serialized result sets for instruction-status screens on behalf of one logged-in user.
 * Each public method creates a data-access or static-data object with that same user, turns the
 * rows it returns into model lists, and packs them into a modZipClass through either
 * bllBase.ZipWithSerialization or Server.Serialize. The instruction-status query maps a DataTable,
 * whose column set varies by request, into one model shape and fills defaults for absent columns.
 * For branch logins, the two methods that build lists from a DataTable also write a hit log with
 * the method name, list type and row count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Model;
using DataAccessLayer;
using System.Reflection;
using Model.Settings;
using Model.MainReports;
using Model.Transactions;
using Serialization;
using DataAccessLayer.Transactions;

namespace BusinessLogicLayer.Transactions
{
    /// <summary>
    /// The only state is CurModUser. The constructor sets it and every method passes it on to the
    /// data classes it creates, so an instance serves a single user.
    /// </summary>
    public class bllInstructionStatus : bllBase
    {
        /// <summary>
        /// Read for IsBranchLogin and LoginName when logging, and handed to each data-access
        /// object. Nothing here checks it for null.
        /// </summary>
        public  Model.User.modUsers CurModUser { get; set; }

        public bllInstructionStatus(Model.User.modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        /// <summary>
        /// Returns one container holding two entries in a fixed order: the region list first, then
        /// the records for vPackage. A reader of the container depends on that order.
        /// </summary>
        public Model.Settings.modZipClass getBranchandRegion(Model.Package vPackage)
        {
            Model.ListContainer lst = new Model.ListContainer();
            // Two separate bllStaticData instances are created for the two calls, both for the
            // same user.
            lst.Add(new bllStaticData(CurModUser).GetRegion());
            lst.Add(new bllStaticData(CurModUser).getRecords(vPackage));
            return bllBase.ZipWithSerialization(lst);
        }

        /// <summary>
        /// Runs the status query for the given report model and instruction type, maps every
        /// returned row, filters for some types, and serializes the list. The report name and
        /// instruction type also change how the other-DP fields are filled.
        /// </summary>
        public Model.Settings.modZipClass getInstructionStatus(modInstructionStatus vmodInstructionStatus, global::Model.Settings.InstructionType vInstructionType)
        {
            dalInstructionStatus dalInstructionStatus = new dalInstructionStatus(CurModUser);
            DataTable dt = null;
            dt = dalInstructionStatus.getInstructionStatus(vmodInstructionStatus, vInstructionType);
            // A null or empty table sends a message through ExceptionFormating.SendMessage before
            // the mapping starts.
            if (dt == null || dt.Rows.Count == 0) Model.ExceptionFormating.SendMessage("Record Not Found");
            // Each row becomes one modInstructionStatus. A field is read only when its column
            // exists in dt; otherwise it gets string.Empty, 0, DefaultValue.Date or null, so one
            // mapping serves queries that return different columns. Some properties take columns
            // with other names: CSLIPDRFNO comes from NSLIPDRFNO, CPSNNO from CREFDRNNO,
            // CPLEDGORBOID from CCLIENTID, and CPLEDGEEDPID and CPLEDGEEBOID from CTARGETDPID and
            // CTARGETCLIENT.
            List<Model.Transactions.modInstructionStatus> lst =
                (from DataRow dr in dt.Rows
                 select new Model.Transactions.modInstructionStatus
                 {
                     // GroupingID joins the serial and the client BOID with no separator.
                     // Settlement numbers are "description-number", so when both columns are
                     // absent the result is "-". CISINCODE, NQUANTITY and both maker fields fall
                     // back to CISIN, QUANTITY and CMAKERID. For DOCUMENTSTATUSFORDEMAT, the
                     // other-DP columns are read without a column check. For Cashless, COTHERDPID
                     // is empty and COTHERCLIENTBOID is the DP id followed by the BO id. SField is
                     // "F" when the reference number is empty and "S" otherwise. NMARKETVALUE
                     // multiplies the market value by NQUANTITY.
                     DTRXDATE = dt.Columns.Contains("DTRXDATE") == true ? dr.GetDateTime("DTRXDATE") : DefaultValue.Date,
                     CSERIALNO = dt.Columns.Contains("CSERIALNO") == true ? dr.GetString("CSERIALNO") : string.Empty,
                     CSLIPDRFNO = dt.Columns.Contains("NSLIPDRFNO") == true ? dr.GetString("NSLIPDRFNO") : string.Empty,
                     CPSNNO = dt.Columns.Contains("CREFDRNNO") == true ? dr.GetString("CREFDRNNO") : string.Empty,
                     GroupingID = string.Format("{0}{1}", dt.Columns.Contains("CSERIALNO") == true ? dr.GetString("CSERIALNO") : string.Empty, dt.Columns.Contains("CCLIENTBOID") == true ? dr.GetString("CCLIENTBOID") : string.Empty),
                     DEXECUTIONDATE = dt.Columns.Contains("DEXECUTIONDATE") == true ? dr.GetDateTime("DEXECUTIONDATE") : DefaultValue.Date,
                     CPLEDGORBOID=dt.Columns.Contains("CCLIENTID") == true ? dr.GetString("CCLIENTID") : string.Empty ,
                     CCLIENTBOID = dt.Columns.Contains("CCLIENTBOID") == true ? dr.GetString("CCLIENTBOID") : string.Empty,
                     CCLIENTNAME = dt.Columns.Contains("CCLIENTNAME") == true ? dr.GetString("CCLIENTNAME") : string.Empty,
                     NFILETYPE = dt.Columns.Contains("NFILETYPE") == true ? dr.GetInt32("NFILETYPE") : 0,
                     CSETTLEMENTNO = string.Format("{0}-{1}", (dt.Columns.Contains("CMARKETTYPEDESC") == true ? dr.GetString("CMARKETTYPEDESC") : string.Empty),
                         (dt.Columns.Contains("CSETTLEMENTNO") == true ? dr.GetString("CSETTLEMENTNO") : string.Empty)),
                     DDATEOFISSUE = dt.Columns.Contains("DDATEOFISSUE") == true ? dr.GetDateTime("DDATEOFISSUE") : DefaultValue.Date,
                     CTOSETTLEMENTNO = string.Format("{0}-{1}", (dt.Columns.Contains("CTOMARKETTYPEDESC") == true ? dr.GetString("CTOMARKETTYPEDESC") : string.Empty),
                        (dt.Columns.Contains("CTOSETTLEMENTNO") ? dr.GetString("CTOSETTLEMENTNO") : string.Empty)),
                     CSLIPBOOKTAG = dt.Columns.Contains("CSLIPBOOKTAG") == true ? dr.GetString("CSLIPBOOKTAG") : string.Empty,
                     CISINCODE = dt.Columns.Contains("CISINCODE") == true ? dr.GetString("CISINCODE") : dt.Columns.Contains("CISIN") == true ? dr.GetString("CISIN") : string.Empty,
                     CISINNAME = dt.Columns.Contains("CISINNAME") == true ? dr.GetString("CISINNAME") : string.Empty,
                     CCOMPANYNAME = dt.Columns.Contains("CCOMPANYNAME") == true ? dr.GetString("CCOMPANYNAME") : string.Empty,
                     COTHERDPID = ((ReportBase)vmodInstructionStatus).ReportName == ReportName.DOCUMENTSTATUSFORDEMAT ? dr.GetString("COTHERDPID") :
                         vInstructionType == InstructionType.Cashless ? string.Empty : dt.Columns.Contains("COTHERDPID") == true ? dr.GetString("COTHERDPID") : string.Empty,
                     COTHERCLIENTBOID = ((ReportBase)vmodInstructionStatus).ReportName == ReportName.DOCUMENTSTATUSFORDEMAT ? dr.GetString("COTHERCLIENTBOID") :
                         vInstructionType == InstructionType.Cashless ? string.Format("{0}{1}", dr.GetString("COTHERDPID"), dr.GetString("COTHERCLIENTBOID")) : dt.Columns.Contains("COTHERCLIENTBOID") == true ? dr.GetString("COTHERCLIENTBOID") : string.Empty,
                     NQUANTITY = dt.Columns.Contains("NQUANTITY") ? dr.GetDecimal("NQUANTITY") : (dt.Columns.Contains("QUANTITY") == true ? dr.GetDecimal("QUANTITY") : 0),

                     CPLEDGEEDPID = dt.Columns.Contains("CTARGETDPID") == true ? dr.GetString("CTARGETDPID") : string.Empty,
                     CPLEDGEEBOID = dt.Columns.Contains("CTARGETCLIENT") == true ? dr.GetString("CTARGETCLIENT") : string.Empty,
                     CINSTRUCTIONREFERENCENO = dt.Columns.Contains("CINSTRUCTIONREFERENCENO") == true ? dr.GetString("CINSTRUCTIONREFERENCENO") : string.Empty,
                     CSTATUS = dt.Columns.Contains("CSTATUS") == true ? dr.GetString("CSTATUS") : string.Empty,
                     CMaker = dt.Columns.Contains("CMAKER") == true ? dr.GetString("CMAKER") : (dt.Columns.Contains("CMAKERID") == true ? dr.GetString("CMAKERID") : string.Empty),
                     CMAKER = dt.Columns.Contains("CMAKER") == true ? dr.GetString("CMAKER") : (dt.Columns.Contains("CMAKERID") == true ? dr.GetString("CMAKERID") : string.Empty),
                     CChecker = dt.Columns.Contains("CCHECKER") == true ? dr.GetString("CCHECKER") : string.Empty,
                     CRechecker = dt.Columns.Contains("CRECHECKER") == true ? dr.GetString("CRECHECKER") : string.Empty,

                     NVALUE = dt.Columns.Contains("NVALUE") == true ? dr.GetNullableDouble("NVALUE", 2) : null,
                     SeqNo = dt.Columns.Contains("NSEQNO") == true ? dr.GetString("NSEQNO") : string.Empty,
                     Entry = dt.Columns.Contains("CENTRY") == true ? dr.GetString("CENTRY") : string.Empty,
                     CReco = dt.Columns.Contains("CRECO") == true ? dr.GetString("CRECO") : string.Empty,
                     NBATCHNO = dt.Columns.Contains("NBATCHNO") == true ? dr.GetInt32("NBATCHNO") : 0,
                     CISSUEEXECUTIONDATE = GetCombineDate(dt.Columns.Contains("DDATEOFISSUE") ? dr.GetDateTime("DDATEOFISSUE") : DefaultValue.Date,
                    dt.Columns.Contains("DEXECUTIONDATE") ? dr.GetDateTime("DEXECUTIONDATE") : DefaultValue.Date),
                     SField = (dt.Columns.Contains("CINSTRUCTIONREFERENCENO") == true ? (dr.GetString("CINSTRUCTIONREFERENCENO") == string.Empty ? "F" : "S" ) : string.Empty),
                     CSECURITYTYPE = dt.Columns.Contains("CTYPEOFSECURITIES") == true ? dr.GetString("CTYPEOFSECURITIES") : string.Empty,
                     NNOOFCERTIFICATE = dt.Columns.Contains("NNOOFCERTIFICATES") == true ? dr.GetInt32("NNOOFCERTIFICATES") : 0,
                     CNOOFSOA = dt.Columns.Contains("CNUMBEROFSOA") == true ? dr.GetString("CNUMBEROFSOA") : string.Empty,
                     CALLUNITS = dt.Columns.Contains("CALLUNITSINDICATOR") == true ? dr.GetString("CALLUNITSINDICATOR") : string.Empty,
                     CFOLIONO = dt.Columns.Contains("CFOLIONUMBER") == true ? dr.GetString("CFOLIONUMBER") : string.Empty,
                     NMARKETVALUE = dt.Columns.Contains("NMARKETVALUE") == true ? dr.GetNullableDouble("NMARKETVALUE", 2) * dr.GetNullableDouble("NQUANTITY", 2) : 0,
                     CISMUTUALFUNDFLAG = dt.Columns.Contains("CMUTUALFUNDINDICATOR") == true ? dr.GetString("CMUTUALFUNDINDICATOR") : string.Empty,
                     CALLAMOUNTS = dt.Columns.Contains("CALLUNITSAMOUNTINDICATOR") == true ? dr.GetString("CALLUNITSAMOUNTINDICATOR") : string.Empty,
                     DDOCUMENTRECEIVEDDATE = dt.Columns.Contains("DDOCUMENTRECEIVEDDATE") == true ? dr.GetNullableDateTime("DDOCUMENTRECEIVEDDATE") : null,
                     NCONSIDERATION = dt.Columns.Contains("NCONSIDERATION") == true ? dr.GetInt32("NCONSIDERATION") : 0,
                     NMODEOFPAYMENT = dt.Columns.Contains("NMODEOFPAYMENT") == true ? dr.GetInt32("NMODEOFPAYMENT") : 0,
                     DPAYMENTINSTRUMENTDATE = dt.Columns.Contains("DPAYMENTINSTRUMENTDATE") == true ? dr.GetNullableDateTime("DPAYMENTINSTRUMENTDATE") : null,
                     CBUYERSNAMES = dt.Columns.Contains("CBUYERSNAMES") == true ? dr.GetString("CBUYERSNAMES") : string.Empty,
                     CBUYERSBANKACCOUNTNUMBER = dt.Columns.Contains("CBUYERSBANKACCOUNTNUMBER") == true ? dr.GetString("CBUYERSBANKACCOUNTNUMBER") : string.Empty,
                     CBUYERSBANKNAME = dt.Columns.Contains("CBUYERSBANKNAME") == true ? dr.GetString("CBUYERSBANKNAME") : string.Empty,
                     CPAYMENTTRANSACTIONREFNO = dt.Columns.Contains("CPAYMENTTRANSACTIONREFNO") == true ? dr.GetString("CPAYMENTTRANSACTIONREFNO") : string.Empty,


                 }).ToList();

            // Branch logins get an audit line after mapping, so the count logged is the full
            // mapped count, taken before the delete filter below.
            if (CurModUser.IsBranchLogin)
            {
                // Index 0 is the newline, so the message is the method name, the list's full type
                // name and the row count, each on its own line.
                string strMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                                       lst.GetType().FullName, lst.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strMessage);

            }
            // For DELETE or CLOSEDINSTR requests that are not account closures, rows whose
            // CSERIALNO equals the literal "00000000-1" are removed before serializing. Every
            // other request returns all mapped rows.
            if ((vInstructionType == InstructionType.DELETE || vInstructionType == InstructionType.CLOSEDINSTR) && !vmodInstructionStatus.ISACCOUNTCLOSURE)
                return Server.Serialize(lst.Where(x => x.CSERIALNO != "00000000-1").ToList());
            else
                return Server.Serialize(lst);
        }

        /// <summary>
        /// Builds the combined issue and execution date text shown for a row. A DefaultValue.Date
        /// input is formatted the same as any other date.
        /// </summary>
        private string GetCombineDate(DateTime vIssueDate, DateTime vExecutionDate)
        {
            string str = string.Empty;
            // The trailing space inside the first format string is the only separator between the
            // two dates. In .NET custom formats, "/" is replaced by the current culture's date
            // separator, so the output depends on the culture.
            str = string.Format("{0:dd/MM/yyyy} ", vIssueDate) + string.Format("{0:dd/MM/yyyy}", vExecutionDate);
            return str;
        }

        /// <summary>
        /// Returns the list of makers for the current user. It follows the same pattern as
        /// getInstructionStatus: query, message on an empty result, map, log for branch logins,
        /// then serialize.
        /// </summary>
        public Model.Settings.modZipClass getMakerDetails()
        {
            List<Model.Transactions.modMaker> lst = new List<modMaker>();
            dalInstructionStatus dalInstructionStatus = new dalInstructionStatus(CurModUser);
            DataTable dt = dalInstructionStatus.getMakerDetails();
            // The message text here differs from the instruction-status query, so callers see
            // "Records not found." for this list.
            if (dt == null || dt.Rows.Count == 0) Model.ExceptionFormating.SendMessage("Records not found.");
            // Only the Username column is read. Each row yields a modMaker with just USERNAME set.
            lst = (from DataRow dr in dt.Rows
                   select new Model.Transactions.modMaker
                   {
                       USERNAME = dr.GetString("Username"),
                   }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                // Same three-line log message as the status query: method name, list type and row
                // count.
                string strMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,
                                             lst.GetType().FullName, lst.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strMessage);
            }
            // Unlike getBranchandRegion, the result goes through Server.Serialize rather than
            // ZipWithSerialization, with no filtering.
            return Server.Serialize(lst);
        }
    }
}
