/*
 * Business-layer access to remat rejection records. Each public method creates a
 * dalRematRejectionTrn bound to the current user, passes the request through, and turns the result
 * into either a zipped serialized payload or a status string. getRematRejectionDetails hands its
 * DataTable to FillRematRejection and wraps the resulting list in a ListContainer before zipping,
 * while getRematSavedDetails maps letter rows itself and zips the bare list. SetRematRejection
 * forwards a list of rows and a status object for saving. For branch logins both read paths write
 * a hit-log entry naming the method, the result type and the row count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using Model;
using Model.Transactions.Remat;
using Model.User;

namespace BusinessLogicLayer.Transactions.Remat
{
    public sealed class bllRematRejectionTrn
    {
        Model.User.modUsers oUsers;
        public Model.User.modUsers CurModUser
        {
            get { return oUsers; }
            set { oUsers = value; }
        }
        /// <summary>
        /// The user stored here is handed to every data-access object the class creates and
        /// supplies IsBranchLogin and LoginName for the hit log, so it must be set before any
        /// method runs.
        /// </summary>
        public bllRematRejectionTrn(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }
        public Model.Settings.modZipClass getRematRejectionDetails(modRematRejectionTrn vRematDetails)
        {
            ListContainer oListContainer = new ListContainer();
            var dtRematRejection = new DataAccessLayer.Transactions.Remat.dalRematRejectionTrn(CurModUser).getRematRejectionDetails(vRematDetails);
            // A null table and an empty table both lead to the same not-found message; the mapping
            // runs only in the else branch, when at least one row exists.
            if (dtRematRejection == null)
                ExceptionFormating.SendMessage("Remat rejection details not found");
            if (dtRematRejection.Rows.Count == 0)
                ExceptionFormating.SendMessage("Remat rejection details not found");
            else
            {
                // The list is added as a single item of the container, so callers unpack the
                // container and then the list, unlike getRematSavedDetails, which zips its list
                // directly.
                oListContainer.Add(FillRematRejection(dtRematRejection));
            }
            return bllBase.ZipWithSerialization(oListContainer);
        }
        public string SetRematRejection(List<modRematRejectionTrn> _RematRejectionTrn,object userStatus)
        {
            var odalCashMgt = new DataAccessLayer.Transactions.Remat.dalRematRejectionTrn(CurModUser);
            // The DAL answers with a status string; ExceptionFormating.HasError inspects it, and
            // an error status goes to SendException.
            var _Status = odalCashMgt.SetRematRejection(_RematRejectionTrn,userStatus);
            if (ExceptionFormating.HasError(_Status))
                ExceptionFormating.SendException(_Status);
            // Returns the status with its first two characters removed, so the status must hold at
            // least two characters for Substring to succeed.
            return _Status.Substring(2);
        }

        private List<modRematRejectionTrn> FillRematRejection(DataTable vDataTable)
        {
            List<modRematRejectionTrn> lstRematRejection = null;
            // An empty table gives null, but getRematRejectionDetails only calls this when rows
            // are present.
            if (vDataTable.Rows.Count == 0) return null;

            lstRematRejection = (from DataRow dr in vDataTable.Rows
                                        select new modRematRejectionTrn
                                        {
                                            // Several properties read columns whose names differ
                                            // from the property: CDRNNO from NDRNNO, CDRFNUMBER
                                            // from NDRFNO, NTOTCERT from NNOOFCERTIFICATES and
                                            // NREJECTIONCODE from Crejectioncode. CREMARKS and
                                            // CREJECTIONREMARK both come from the same CREMARKS
                                            // column. Only DREMARKDATE is read as nullable, so the
                                            // other dates and quantities use the non-nullable
                                            // readers.
                                            CDRNNO = dr.GetString("NDRNNO"),
                                            CDRFNUMBER = dr.GetString("NDRFNO"),
                                            CBOID = dr.GetString("CBOID"),
                                            CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                            CISINCODE = dr.GetString("CISINCODE"),
                                            CISINNAME = dr.GetString("CISINNAME"),
                                            DSETUPDATE = dr.GetDateTime("DSETUPDATE"),
                                            NTOTCERT = dr.GetInt32("NNOOFCERTIFICATES"),
                                            NREQUESTEDQUANTITY = dr.GetInt32("NREQUESTEDQUANTITY"),
                                            NACCEPTEDQUANTITY = dr.GetInt32("NACCEPTEDQUANTITY"),
                                            NREJECTEDQUANTITY = dr.GetInt32("NREJECTEDQUANTITY"),
                                            NREJECTIONCODE = dr.GetInt32("Crejectioncode"),
                                            CREJECTIONREASON = dr.GetString("CREJECTIONREASON"),
                                            CREMARKS = dr.GetString("CREMARKS"),
                                            CREJECTIONREMARK = dr.GetString("CREMARKS"),
                                            CSTATUS = dr.GetString("CSTATUS"),
                                            DCLOSEDATE = dr.GetDateTime("DCLOSEDATE"),
                                            DREMARKDATE = dr.GetNullableDateTime("Dentrydate")
                                        }).ToList();
            if (CurModUser.IsBranchLogin)
            {
                // The log text puts the method name, the list type's full name and the count on
                // separate lines; for five rows it reads FillRematRejection, then the full name of
                // the generic List of modRematRejectionTrn, then 5.
                string _LogText = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstRematRejection.GetType().FullName, lstRematRejection.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, _LogText);
            }
            return lstRematRejection;
        }

        public Model.Settings.modZipClass getRematSavedDetails()
        {
            var vDataTable = new DataAccessLayer.Transactions.Remat.dalRematRejectionTrn(CurModUser).getRematSaveDetails();

            // Null and empty tables both lead to the same message before the mapping query runs.
            if (vDataTable == null || vDataTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("Records not found.");
            List<Model.MainReports.Letters.modRematRejection> lstLetterTemplate = null;
            lstLetterTemplate = (from DataRow dr in vDataTable.Rows
                                 select new Model.MainReports.Letters.modRematRejection
                                 {
                                     // Unlike FillRematRejection, the dates and quantities here
                                     // are read as nullable, and CREMARKS and CREJECTIONREMARK
                                     // again share one column. CBRANCHNAME and CADDRESS are only
                                     // read when their columns exist and are otherwise empty.
                                     // CADDRESS joins the four address lines and the pin code with
                                     // single spaces, so an empty part leaves a double space:
                                     // parts A, B, empty, C and D give "A B  C D".
                                     CDRNNO = dr.GetString("Ndrnnumber"),
                                     CDRFNO = dr.GetString("Cdrfnumber"),
                                     CBOID = dr.GetString("Cclientboid"),
                                     CCLIENTNAME = dr.GetString("Cclientname"),
                                     CISINCODE = dr.GetString("Cisincode"),
                                     CISINNAME = dr.GetString("Cisinname"),
                                     DSETUPDATE = dr.GetNullableDateTime("Dsetupdate"),
                                     NREQUESTEDQUANTITY = dr.GetNullableInt32("Nrequestedqty"),
                                     NREJECTEDQUANTITY = dr.GetNullableInt32("Nrejectedqty"),
                                     CREJECTIONREASON = dr.GetString("Crejectionreason"),
                                     CREMARKS = dr.GetString("Cremarks"),
                                     CSTATUS = dr.GetString("Cstatus"),
                                     CREJECTIONREMARK = dr.GetString("CREMARKS"),
                                     DREMARKDATE = dr.GetNullableDateTime("DENTRYDATE"),
                                     CBRANCHNAME = vDataTable.Columns.Contains("CBRANCHNAME") ? dr.GetString("CBRANCHNAME") : "",
                                     CADDRESS1 = dr.GetString("Cclientaddress1"),
                                     CADDRESS2 = dr.GetString("Cclientaddress2"),
                                     CADDRESS3 = dr.GetString("Cclientaddress3"),
                                     CCITY = dr.GetString("Cclientaddress4"),
                                     CPINCODE = dr.GetString("Cclientpincode"),
                                     CMOBILENUMBER = dr.GetString("cclientmobileno"),
                                     CADDRESS = vDataTable.Columns.Contains("Cclientaddress1") ? dr.GetString("Cclientaddress1") + " " + dr.GetString("Cclientaddress2") + " " + dr.GetString("Cclientaddress3") + " " + dr.GetString("Cclientaddress4") + " " + dr.GetString("Cclientpincode") : ""
                                 }).ToList();
            if (CurModUser.IsBranchLogin)
            {
                string _LogText = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstLetterTemplate.GetType().FullName, lstLetterTemplate.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, _LogText);
            }

            // The bare list is zipped here, with no ListContainer around it.
            return bllBase.ZipWithSerialization(lstLetterTemplate);
        }

    }
}
