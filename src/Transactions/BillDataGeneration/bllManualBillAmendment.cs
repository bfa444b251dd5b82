/*
 * Serves the manual bill amendment screen. It fetches ISIN codes, filter lookup values and bill
 * detail rows from dalManualBillAmendment, maps each DataTable row into model objects and returns
 * the list through Serialization.Server.Serialize. Saving is handed straight to the data layer.
 * Every method builds a fresh data-access object from the user given to the constructor. The three
 * read methods write a branch hit log of method name, list type and count when that user is a
 * branch login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataAccessLayer.Transactions.BillDataGeneration;
using System.Data;
using Model.Transactions;
using Model.Masters;
using Model.Transactions.BillDataGeneration;

namespace BusinessLogicLayer.Transactions.BillDataGeneration
{
    public class bllManualBillAmendment
    {

        #region Properties
        /// <summary>
        /// User supplied at construction. Each data-access object is built from it, and its
        /// IsBranchLogin and LoginName decide whether the branch hit log is written and under which
        /// name.
        /// </summary>
        Model.User.modUsers CurrUser { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor. Takes one parameter which is the current user.
        /// </summary>
        /// <param name="oUser">Model.User.modUsers</param>
        public bllManualBillAmendment(Model.User.modUsers oUser)
        {
            CurrUser = oUser;
        }
        #endregion

        public Model.Settings.modZipClass getISINCode()
        {
            dalManualBillAmendment vdalManual = new dalManualBillAmendment(CurrUser);

            DataTable dt = vdalManual.getISIN();

            // Each row becomes one modISINDetail, taking the code from cisincode and the company
            // name from cIsinName, so an empty table yields an empty list.
            List<modISINDetail> lstISIN = (from DataRow dr in dt.Rows
                                           select new modISINDetail
                                           {
                                               Cisincode = dr.GetString("cisincode"),
                                               Ccompanyname = dr.GetString("cIsinName")
                                           }).ToList();
            if (CurrUser.IsBranchLogin)
            {
                // The log text is the method name, the list type's full name and the count on
                // separate lines, e.g. getISINCode, then the generic List type name, then 25 for a
                // 25-row table.
                string strLog = string.Format(@"{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstISIN.GetType().FullName, lstISIN.Count);

                bllHelper.WriteBranchHitLog(CurrUser.LoginName, strLog);
            }
            return Serialization.Server.Serialize(lstISIN);

        }

        public Model.Settings.modZipClass getFiterData(string FilterCondition,DateTime FromDate, DateTime ToDate)
        {
            dalManualBillAmendment vdalManual = new dalManualBillAmendment(CurrUser);
            DataTable dt = vdalManual.getFilterData(FilterCondition, FromDate, ToDate);
            Model.ListContainer ofinalList = new Model.ListContainer();

            // All five lists start empty rather than null because the branch log below reads
            // GetType and Count from every one of them, not just the one the switch fills.
            List<modBranchCode> lstBranchCode = new List<modBranchCode>();
            List<modFamilyCode> lstFamilyCode = new List<modFamilyCode>();
            List<modCustomerBOID> lstCustomerBOID = new List<modCustomerBOID>();
            List<modManualBillamendments> lstBillNo = new List<modManualBillamendments>();
            List<modManualBillamendments> lstBillAmount = new List<modManualBillamendments>();

            // The message is sent before the switch; with zero rows whichever case matches adds an
            // empty list to the container.
            if (dt == null || dt.Rows.Count == 0) Model.ExceptionFormating.SendMessage("No records found.");


            // FilterCondition is matched exactly and case-sensitively against five names, the same
            // string already passed to the data layer; any other value matches no case, so the
            // container stays empty and is still serialized.
            switch (FilterCondition)
            {
                case "Branch":
                     lstBranchCode = (from DataRow dr in dt.Rows
                                               select new modBranchCode
                                               {
                                                   CBRANCHCODE = dr.GetString("cbranchcode"),
                                                   CBRANCHNAME = dr.GetString("cBranchName")
                                               }).ToList();

                     ofinalList.Add(lstBranchCode);

                    break;

                case "Family":
                      lstFamilyCode = (from DataRow dr in dt.Rows
                                           select new modFamilyCode
                                           {
                                               CFAMILYCODE = dr.GetString("familycode"),
                                               CFAMILYNAME = dr.GetString("cFamilyName")
                                           }).ToList();

                      ofinalList.Add(lstFamilyCode);

                    break;

                case "Client":
                    lstCustomerBOID = (from DataRow dr in dt.Rows
                                           select new modCustomerBOID
                                           {
                                               CCLIENTBOID = dr.GetString("cclientboid"),
                                               CCLIENTNAME = dr.GetString("cClientName")
                                           }).ToList();

                    ofinalList.Add(lstCustomerBOID);

                    break;
                case "BillNo":
                    // Only the bill number is filled for this filter; no other field of
                    // modManualBillamendments is assigned here.
                    lstBillNo = (from DataRow dr in dt.Rows
                                           select new modManualBillamendments
                                           {
                                               NBILLNUMBER = dr.GetInt64("nBillNumber"),
                                              
                                           }).ToList();

                    ofinalList.Add(lstBillNo);

                    break;

                case "Amount":
                    // Only the amount is filled for this filter, read from the Nbillamount column.
                    lstBillAmount = (from DataRow dr in dt.Rows
                                     select new modManualBillamendments
                                     {
                                         NBILLAMOUNT = dr.GetNullableDouble("Nbillamount",2),
                                     }).ToList();

                    ofinalList.Add(lstBillAmount);
                    break;
            }

            if (CurrUser.IsBranchLogin)
            {
                // All five lists go into one log entry, each block ending in a newline except the
                // last; the four lists the switch did not fill report a count of 0, so e.g. a
                // Client filter returning 12 rows logs counts of 0, 0, 12, 0 and 0.
                string strLog = string.Format(@"{1}{0}{2}{0}{3}{0}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstBranchCode.GetType().FullName, lstBranchCode.Count);

                strLog = strLog + string.Format(@"{1}{0}{2}{0}{3}{0}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstFamilyCode.GetType().FullName, lstFamilyCode.Count);

                strLog = strLog + string.Format(@"{1}{0}{2}{0}{3}{0}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstCustomerBOID.GetType().FullName, lstCustomerBOID.Count);

                strLog = strLog + string.Format(@"{1}{0}{2}{0}{3}{0}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstBillNo.GetType().FullName, lstBillNo.Count);

                strLog = strLog + string.Format(@"{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstBillAmount.GetType().FullName, lstBillAmount.Count);

                bllHelper.WriteBranchHitLog(CurrUser.LoginName, strLog);
            }
            return Serialization.Server.Serialize(ofinalList);
        }

        public Model.Settings.modZipClass getBillDetails(modManualBillamendments modParam)
        {
            dalManualBillAmendment vdalManual = new dalManualBillAmendment(CurrUser);

            DataTable dt = vdalManual.getBillDetails(modParam);
            if (dt == null || dt.Rows.Count == 0) Model.ExceptionFormating.SendMessage("No records found.");

            // Each row becomes one full bill line, including the row id kept in CROWID, the DPM
            // transaction number and the fee code.
            List<modManualBillamendments> lstBillDetails = (from DataRow dr in dt.Rows
                                           select new modManualBillamendments
                                           {
                                               // A stored manual rate of -1 is mapped to null, so
                                               // such a row reaches the client as having no manual
                                               // rate, while any other value, e.g. 12.5, is passed
                                               // through; the column is read twice, once for the
                                               // test and once for the assignment.
                                               NBILLNUMBER = dr.GetInt64("Nbillnumber"),
                                               DTRANSACTIONDATE=dr.GetNullableDateTime("Dtransactiondate"),
                                               CCLIENTBOID=dr.GetString("Cclientboid"),
                                               CCLIENTNAME=dr.GetString("Cclientname"),
                                               CISINCODE=dr.GetString("Cisincode"),
                                               CISINNAME=dr.GetString("Cisinname"), 
                                               CDRCR=dr.GetString("Cdrcr"), 
                                               NQUANTITY=dr.GetNullableDouble("Nquantity",3), 
                                               CCLRATE=dr.GetNullableDouble("Cclrate",2), 
                                               NRATEAPPLIED=dr.GetNullableDouble("Nrateapplied",2), 
                                               NNSDLRATEAPPLICABLE=dr.GetNullableDouble("Nnsdlrateapplicable",2), 
                                               NMANUALRATE=(dr.GetNullableDouble("Nmanualrate",2) == -1 ? null : dr.GetNullableDouble("Nmanualrate", 2)),
                                               NNSDLDPMTRANSACTIONNO = dr.GetInt64("Nnsdldpmtransactionno"),
                                               NFEESCODE = dr.GetInt32("Nfeescode"),
                                               CROWID = dr.GetString("Rowid") 
                                           }).ToList();
            // Logged only for branch logins, in the same three-line form as getISINCode.
            if (CurrUser.IsBranchLogin)
            {
                string strLog = string.Format(@"{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstBillDetails.GetType().FullName, lstBillDetails.Count);

                bllHelper.WriteBranchHitLog(CurrUser.LoginName, strLog);
            }
            return Serialization.Server.Serialize(lstBillDetails);
        }


        public string saveManualBillAmendmentDetails(string filename, string CSTONNET)
        {
            dalManualBillAmendment vdalManual = new dalManualBillAmendment(CurrUser);

            // Passes the file name and CSTONNET straight to the data layer and returns its string
            // unchanged; no check, mapping or branch log happens here.
            return vdalManual.saveManualBillDetails(filename, CSTONNET);
        }

    }
}
