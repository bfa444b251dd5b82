/*
 * Serves the courier screens. Each public method builds a dalCourierDetails for the current user,
 * fetches a DataTable, and turns its rows into model objects or combo-box items. The result is
 * packed by Serialization.Server.Serialize into a modZipClass. getCourierDetails and
 * getCourierDetailsReport hand row mapping to FillCourierDetails and FillCourierDetailsReport,
 * which are only reached once a table with rows has come back. Missing data is reported through
 * Model.ExceptionFormating.SendMessage, and errors from the save path through SendException. For a
 * branch login, each list built is also written to the branch hit log as method name, list type
 * and item count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DataAccessLayer.Transactions;
using Model.Transactions;
using Model.User;
using Serialization;

namespace BusinessLogicLayer.Transactions
{
    public sealed class bllCourierDetails
    {
        /// <summary>
        /// The user passed at construction. Every DAL object is created with it, and its
        /// IsBranchLogin and LoginName drive the hit-log writes.
        /// </summary>
        public modUsers CurModUser { get; set; }

        public bllCourierDetails(modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// A non-empty cError from the DAL is treated as several lots matching the request: the
        /// method lists their nLotNo values from the returned table in a message and returns null
        /// instead of a payload. Otherwise the rows go through FillCourierDetails and the list is
        /// serialized.
        /// </summary>
        public Model.Settings.modZipClass getCourierDetails(Model.Transactions.modCourierDetailsParam vmodCourierDetailsParam)
        {
            // Starts as an empty list so that, when no rows come back, Serialize is handed an
            // empty list rather than null.
            List<modCourierDetails> vmodCourierDetails = new List<modCourierDetails>();
            dalCourierDetails ObjdalCourierDetails = new dalCourierDetails(CurModUser);
            string cError = string.Empty;
            DataTable objTable = null;
            objTable = new dalCourierDetails(CurModUser).getCourierDetails(vmodCourierDetailsParam, out cError);

            if (Model.ExceptionFormating.HasError(cError))
            {
                // Joins the lot numbers with ", ", so rows with lots 12 and 15 end the message
                // with "Kindly Choose one of them. 12, 15".
                var lots = string.Join(", ",objTable.AsEnumerable().Select(x => x["nLotNo"].ToString()).ToArray());
                Model.ExceptionFormating.SendMessage("Multiple Lot No. Found, Kindly Choose one of them. "+lots);
                return null;
            }



            else
            {
                if (objTable != null && objTable.Rows.Count > 0)
                {
                    vmodCourierDetails = FillCourierDetails(objTable);
                }
                else
                {
                    Model.ExceptionFormating.SendMessage("Courier Details Not Found");
                }
                return Serialization.Server.Serialize(vmodCourierDetails);
            }
        }
        /// <summary>
        /// Same flow as getCourierDetails but without the multiple-lot branch. cError is filled by
        /// the DAL but not checked here, and rows are mapped by FillCourierDetailsReport, which
        /// adds description columns and a readable type.
        /// </summary>
        public Model.Settings.modZipClass getCourierDetailsReport(Model.Transactions.modCourierReportDetails vmodCourierDetails)
        {
            List<modCourierDetails> lstCourierDetails = new List<modCourierDetails>();
            string cError = string.Empty;
            
            dalCourierDetails ObjdalUsers = new dalCourierDetails(CurModUser);
            DataTable objTable = ObjdalUsers.getCourierDetailsReport(vmodCourierDetails,out cError);
            if (objTable != null && objTable.Rows.Count > 0)
            {
                lstCourierDetails = FillCourierDetailsReport(objTable);
            }
            else
            {
                Model.ExceptionFormating.SendMessage("Courier Report Details Not Found");
                
            }
            return Serialization.Server.Serialize(lstCourierDetails);
        }
        public Model.Settings.modZipClass getCourierDocument(Model.Transactions.modCourierDetailsParam vmodCourierDetailsParam)
        {
            List<Model.Helper.FillAllComboBox> lstDocumentType = new List<Model.Helper.FillAllComboBox>();
            dalCourierDetails ObjdalCourierDetails = new dalCourierDetails(CurModUser);
            DataTable objTable = null;
            objTable = new dalCourierDetails(CurModUser).getCourierDocument(vmodCourierDetailsParam);

            if (objTable != null && objTable.Rows.Count > 0)
            {
                // Each row becomes one combo item: CDOCUMENTDESC is what is shown and
                // NDOCUMENTCODE is the value, both read as strings.
                lstDocumentType = objTable.Rows.Cast<DataRow>().Select(dr =>
                    new Model.Helper.FillAllComboBox
                    {
                        DISPLAYMEMBER = dr.GetString("CDOCUMENTDESC"),
                        StringValueMember = dr.GetString("NDOCUMENTCODE"),
                    }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    // The log text is three lines joined by Environment.NewLine: method name, full
                    // type name of the list, then item count. Four documents give
                    // "getCourierDocument", the List`1 type name, then "4".
                    var msg0 = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, lstDocumentType.GetType().FullName, lstDocumentType.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, msg0);
                }
            }
            else
            {
                Model.ExceptionFormating.SendMessage("Courier Document Details Not Found");
            }
            return Serialization.Server.Serialize(lstDocumentType);
        }
        /// <summary>
        /// Same pattern as getCourierDocument for POD statuses, taking no parameter. CPODSTATUSDESC
        /// is shown and NPODSTATUS is the value.
        /// </summary>
        public Model.Settings.modZipClass getPODStatus()
        {
            List<Model.Helper.FillAllComboBox> lstPODStatus = new List<Model.Helper.FillAllComboBox>();
            dalCourierDetails ObjdalCourierDetails = new dalCourierDetails(CurModUser);
            DataTable objTable = null;
            objTable = new dalCourierDetails(CurModUser).getPODStatus();

            if (objTable != null && objTable.Rows.Count > 0)
            {
                lstPODStatus = objTable.Rows.Cast<DataRow>().Select(dr =>
                    new Model.Helper.FillAllComboBox
                    {
                        DISPLAYMEMBER = dr.GetString("CPODSTATUSDESC"),
                        StringValueMember = dr.GetString("NPODSTATUS"),
                    }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    var msg0 = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, lstPODStatus.GetType().FullName, lstPODStatus.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, msg0);
                }
            }
            else
            {
                Model.ExceptionFormating.SendMessage("POD Details Not Found");
            }
            return Serialization.Server.Serialize(lstPODStatus);
        }


        /// <summary>
        /// Passes the parameters to the DAL save and gets back a single result string. A result
        /// that HasError flags is passed to SendException.
        /// </summary>
        public string setCourierDetails(Model.Transactions.modCourierDetailsParam vmodCourierDetailsParam)
        {
            dalCourierDetails objdalCourierDetails = new dalCourierDetails(CurModUser);
            string cError = string.Empty;
            cError = objdalCourierDetails.setCourierDetails(vmodCourierDetailsParam);
            if (Model.ExceptionFormating.HasError(cError))
                Model.ExceptionFormating.SendException(cError);
            // Drops the first two characters of the DAL result before returning it. A result of
            // exactly two characters gives an empty string, and a shorter one makes Substring
            // throw ArgumentOutOfRangeException.
            return cError.Substring(2);
        }

        /// <summary>
        /// Maps each row to modCourierDetails. It returns null for an empty table, a case its
        /// caller never passes since it checks Rows.Count first.
        /// </summary>
        List<modCourierDetails> FillCourierDetails(DataTable vDataTable)
        {
            List<modCourierDetails> lst = null;
            if (vDataTable.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                // cType keeps its raw code here, and CPODCODE is copied into both cPODCode and
                // cDummyPODCode. NPODSTATUS is read as a string into cStatus. Cdocumenttype
                // becomes "Inward" only for exactly "I"; any other value becomes "Outward".
                lst = vDataTable.Rows.Cast<DataRow>().Select(dr =>
                    new modCourierDetails()
                    {
                       
                        cCourierCode = dr.GetString("CCOURIERCODE"),
                        dEntryDate = dr.GetDateTime("DENTRYDATE"),
                        nLotNo = dr.GetInt32("NLOTNO"),
                        cType = dr.GetString("CTYPE"),
                        cTypeID = dr.GetString("CTYPEID"),
                        cDocType = dr.GetInt32("NDOCUMENTCODE"),
                        cSearchKey = dr.GetString("CSEARCHKEY"),
                        cRemark = dr.GetString("CREMARK"),
                        cPODCode = dr.GetString("CPODCODE"),
                        cDummyPODCode = dr.GetString("CPODCODE"),
                        dPODDate = dr.GetNullableDateTime("DPODDATE"),
                        cStatus = dr.GetString("NPODSTATUS"),
                        dStatusDate = dr.GetNullableDateTime("DPODSTATUSDATE"),
                        cStatusRemark = dr.GetString("CPODSTATUSREMARK"),
                        Cdocumenttype = dr.GetString("Cdocumenttype")=="I"?"Inward":"Outward"

                    }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    var msg0 = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, lst.GetType().FullName, lst.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, msg0);
                }
                return lst;
            }

        }

        /// <summary>
        /// Report variant of FillCourierDetails. It reads the same columns plus CDOCUMENTDESC and
        /// CPODSTATUSDESC, so the report carries descriptions next to the codes.
        /// </summary>
        List<modCourierDetails> FillCourierDetailsReport(DataTable vDataTable)
        {
            List<modCourierDetails> lst = null;
            if (vDataTable.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                // cType "C" becomes "Client" and any other code becomes "Branch". Cdocumenttype
                // maps "I" to "Inward" and everything else to "Outward".
                lst = vDataTable.Rows.Cast<DataRow>().Select(dr =>
                    new modCourierDetails()
                    {

                        cCourierCode = dr.GetString("CCOURIERCODE"),
                        dEntryDate = dr.GetDateTime("DENTRYDATE"),
                        nLotNo = dr.GetInt32("NLOTNO"),
                        cType = dr.GetString("CTYPE")=="C"?"Client":"Branch",
                        cTypeID = dr.GetString("CTYPEID"),
                        cDocType = dr.GetInt32("NDOCUMENTCODE"),
                        cSearchKey = dr.GetString("CSEARCHKEY"),
                        cRemark = dr.GetString("CREMARK"),
                        cPODCode = dr.GetString("CPODCODE"),
                        cDummyPODCode = dr.GetString("CPODCODE"),
                        dPODDate = dr.GetNullableDateTime("DPODDATE"),
                        cStatus = dr.GetString("NPODSTATUS"),
                        dStatusDate = dr.GetNullableDateTime("DPODSTATUSDATE"),
                        cStatusRemark = dr.GetString("CPODSTATUSREMARK"),
                        cDocumentDesc = dr.GetString("CDOCUMENTDESC"),
                        cPODStatusDesc = dr.GetString("CPODSTATUSDESC"),
                        Cdocumenttype = dr.GetString("Cdocumenttype") == "I" ? "Inward" : "Outward"

                    }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    var msg0 = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, lst.GetType().FullName, lst.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, msg0);
                }
                return lst;
            }

        }



    }
}
