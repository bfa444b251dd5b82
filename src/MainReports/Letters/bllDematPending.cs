/*
 * Loads pending demat requests through dalDematPending for the current user and returns them as a
 * zipped ListContainer, a dictionary keyed "DematPending" for an XtraReport, or the raw DataTable.
 * For the DrnPending report type, the zipped container gets two collections built from the same
 * rows: a master list from FillDematPendingMaster followed by a detail list from
 * FillDematPendingDetail. Other report types get a single FillDematPending list. The master and
 * plain lists number rows by CBOID through ApplyIndex, whose counters live on the instance and
 * carry over between calls. Each mapping method catches its own exceptions, hands the message to
 * ExceptionFormating.SendMessage and then returns its list, which is still null if the failure
 * came during mapping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using DataAccessLayer.MainReports.Letters;
using Model;
using Model.MainReports.Letters;
using Model.Settings;
using Model.User;

namespace BusinessLogicLayer.MainReports.Letters
{
    public sealed class bllDematPending
    {
        /// <summary>
        /// Previous CBOID and its INDEX, kept between calls so that adjacent rows of one client
        /// share a number.
        /// </summary>
        private string _OldBOID;
        private int _OldIndex;
        public modUsers CurModUser { get; set; }

        /// <summary>
        /// Next INDEX to assign, starting at 1.
        /// </summary>
        private int _CurrentIndex = 1;
        public bllDematPending(modUsers oUser)
        {
            CurModUser = oUser;
        }

        #region Get Method
        public Model.Settings.modZipClass getDematPending(DematPendingParam vDematPendingParam)
        {
            ListContainer lstContainer = new ListContainer();
            DataTable vDataTable = new DataAccessLayer.MainReports.Letters.dalDematPending(CurModUser).getDematPending(vDematPendingParam);
            vDataTable.TableName = "tblDematPending";
            if (vDataTable.Rows.Count > 0)
            {
                // DrnPending adds two collections in a fixed order, master first and then detail,
                // each with one entry per table row. Other report types add one collection.
                if (vDematPendingParam.ReportType1 == ReportType1.DrnPending)
                { 
                    lstContainer.AddCollection(FillDematPendingMaster(vDataTable));
                    lstContainer.AddCollection(FillDematPendingDetail(vDataTable));
                }
                else lstContainer.AddCollection(FillDematPending(vDataTable));
            }
            if (vDataTable != null && vDataTable.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Demat Pending Details Does Not Exist.");
            // The container is zipped whether or not anything was added to it.
            return bllBase.ZipWithSerialization(lstContainer);
        }

        /// <summary>
        /// This path always uses FillDematPending, whatever ReportType1 holds, so the master and
        /// detail shapes never reach the XtraReport dictionary.
        /// </summary>
        public Dictionary<string, object> getDematPendingXtraReport(DematPendingParam vDematPendingParam)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            List<modDematPending> lst_modDematPending = new List<modDematPending>();
            DataTable vDataTable = new DataAccessLayer.MainReports.Letters.dalDematPending(CurModUser).getDematPending(vDematPendingParam);
            vDataTable.TableName = "tblDematPending";
            if (vDataTable.Rows.Count > 0)
                lst_modDematPending = FillDematPending(vDataTable);
            // Covers both an empty table and a null returned by FillDematPending after a caught
            // exception.
            if (lst_modDematPending == null || lst_modDematPending.Count == 0)
                Model.ExceptionFormating.SendMessage("Record not found");
            dictionary.Add("DematPending", lst_modDematPending);
            return dictionary;
        }

        /// <summary>
        /// Returns the table as loaded, with no mapping or INDEX numbering.
        /// </summary>
        public DataTable getDematPending4Report(DematPendingParam vDematPendingParam)
        {
            DataTable vDataTable = new DataAccessLayer.MainReports.Letters.dalDematPending(CurModUser).getDematPending(vDematPendingParam);
            vDataTable.TableName = "tblDematPending";
            if (vDataTable != null && vDataTable.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Demat Pending Details Does Not Exist.");
            return vDataTable;
        }
        #endregion

        #region Generate Object List By DataTable
        /// <summary>
        /// Each change of CBOID takes the next number, and an unchanged CBOID reuses the last one.
        /// For example, CBOIDs X, Y, Y, Z give 1, 2, 2, 3. FillDematPending and
        /// FillDematPendingMaster share these counters, so on one instance either continues where
        /// the other stopped.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID) return _OldIndex;

            _OldBOID = currentBOID;
            _OldIndex++;
            return _CurrentIndex++;
        }
        public List<modDematPending> FillDematPending(DataTable vDataTable)
        {
            List<modDematPending> lst_modDematPending = null;
            try
            {
                // This return is inside the try, so an empty table yields null without reaching
                // the log.
                if (vDataTable.Rows.Count == 0) return null;
                
                // ToList evaluates in row order, which ApplyIndex needs so that each CBOID is
                // compared with the row before it.
                lst_modDematPending = (from DataRow dr in vDataTable.Rows
                                          select new modDematPending()
                                          {
                                              INDEX = ApplyIndex(dr.GetString("CBOID")),
                                              CDRNNO = dr.GetString("NDRNNO"),
                                              CDRFNO = dr.GetString("NDRFNO"),
                                              CBOID = dr.GetString("CBOID"),
                                              CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                              CISINCODE = dr.GetString("CISINCODE"),
                                              CISINNAME = dr.GetString("CISINNAME"),
                                              DSETUPDATE = dr.GetNullableDateTime("DSETUPDATE"),
                                              DCLOSEDATE = dr.GetNullableDateTime("DCLOSEDATE"),
                                              NREQUESTEDQUANTITY = dr.GetNullableInt32("NREQUESTEDQUANTITY"),
                                              NACCEPTEDQUANTITY = dr.GetNullableInt32("NACCEPTEDQUANTITY"),
                                              NREJECTEDQUANTITY = dr.GetNullableInt32("NREJECTEDQUANTITY"),
                                              CREJECTIONREASON = dr.GetString("CREJECTIONREASON"),
                                              CSTATUS = dr.GetString("CSTATUS"),
                                              CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                                              CRTACODE = dr.GetString("CRTACODE"),
                                              CRTANAME = dr.GetString("CRTANAME"),
                                              CADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                                              CADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                                              CADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                                              CCITY = dr.GetString("CCLIENTADDRESS4"),
                                              CPINCODE = dr.GetString("CCLIENTPINCODE"),
                                              CADDRESS = dr.GetString("CCLIENTADDRESS1") + " " + dr.GetString("CCLIENTADDRESS2") + " " + dr.GetString("CCLIENTADDRESS3") + " " + dr.GetString("CCLIENTADDRESS4") + " " + dr.GetString("CCLIENTPINCODE")

                                          }).ToList();
                // Branch logins get a hit-log entry of method name, list type and row count, one
                // per line.
                if (CurModUser.IsBranchLogin)
                {
                    string vMessage = new StringBuilder()
                         .Append(MethodBase.GetCurrentMethod().Name.ToString()).Append(Environment.NewLine)
                         .Append(lst_modDematPending.GetType().FullName).Append(Environment.NewLine)
                         .Append(lst_modDematPending.Count.ToString()).ToString();
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, vMessage);
                }
            }
            catch(Exception ex)
            {
                // Only the exception message is passed on. If the query threw, the list is still
                // null and null is returned; if the log step threw, the built list is returned.
                Model.ExceptionFormating.SendMessage(ex.Message);
            }
            return lst_modDematPending;
        }
        /// <summary>
        /// Same mapping as FillDematPending, but it uses the non-nullable getters for the setup date
        /// and the quantities, so a missing quantity gives 0; a request not yet closed has no
        /// close date.
        /// </summary>
        private List<modDematPending> FillDematPendingMaster(DataTable vDataTable)
        {
            // Stays null for an empty table or when the mapping throws, and is returned as is.
            List<modDematPending> lst_modDematPending = null;
            try
            {
                if (vDataTable.Rows.Count == 0) return null;
                
                lst_modDematPending = (from DataRow dr in vDataTable.Rows
                                          select new modDematPending()
                                          {
                                              // DSETUPDATE and the three quantities use
                                              // GetDateTime and GetInt32, while DCLOSEDATE keeps
                                              // the nullable getter. The address fields and
                                              // CADDRESS are built the same way as in
                                              // FillDematPending.
                                              INDEX = ApplyIndex(dr.GetString("CBOID")),
                                              CDRNNO = dr.GetString("NDRNNO"),
                                              CDRFNO = dr.GetString("NDRFNO"),
                                              CBOID = dr.GetString("CBOID"),
                                              CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                              CISINCODE = dr.GetString("CISINCODE"),
                                              CISINNAME = dr.GetString("CISINNAME"),
                                              DSETUPDATE = dr.GetDateTime("DSETUPDATE"),
                                              DCLOSEDATE = dr.GetNullableDateTime("DCLOSEDATE"),
                                              NREQUESTEDQUANTITY = dr.GetInt32("NREQUESTEDQUANTITY"),
                                              NACCEPTEDQUANTITY = dr.GetInt32("NACCEPTEDQUANTITY"),
                                              NREJECTEDQUANTITY = dr.GetInt32("NREJECTEDQUANTITY"),
                                              CREJECTIONREASON = dr.GetString("CREJECTIONREASON"),
                                              CSTATUS = dr.GetString("CSTATUS"),
                                              CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                                              CRTACODE = dr.GetString("CRTACODE"),
                                              CRTANAME = dr.GetString("CRTANAME"),
                                              CADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                                              CADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                                              CADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                                              CCITY = dr.GetString("CCLIENTADDRESS4"),
                                              CPINCODE = dr.GetString("CCLIENTPINCODE"),
                                              CADDRESS = dr.GetString("CCLIENTADDRESS1") + " " + dr.GetString("CCLIENTADDRESS2") + " " + dr.GetString("CCLIENTADDRESS3") + " " + dr.GetString("CCLIENTADDRESS4") + " " + dr.GetString("CCLIENTPINCODE")
                                          }).ToList();
                // The log entry names FillDematPendingMaster, since GetCurrentMethod reports the
                // method that runs this line.
                if (CurModUser.IsBranchLogin)
                {
                    string vMessage = new StringBuilder()
                         .Append(MethodBase.GetCurrentMethod().Name.ToString()).Append(Environment.NewLine)
                         .Append(lst_modDematPending.GetType().FullName).Append(Environment.NewLine)
                         .Append(lst_modDematPending.Count.ToString()).ToString();
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, vMessage);
                }
            }
            catch(Exception ex)
            {
                // On failure the message goes to SendMessage, and the method returns null if the
                // list was never assigned.
                Model.ExceptionFormating.SendMessage(ex.Message);
            }
            return lst_modDematPending;
        }
        /// <summary>
        /// Builds one detail per row with no INDEX, so this mapping does not advance the ApplyIndex
        /// counters.
        /// </summary>
        public List<modDematPendingDetail> FillDematPendingDetail(DataTable vDataTable)
        {
            List<modDematPendingDetail> lst_modDematPendingDetail = null;
            try
            {
                if (vDataTable.Rows.Count == 0) return null;
                
                lst_modDematPendingDetail = (from DataRow dr in vDataTable.Rows
                                          select new modDematPendingDetail()
                                          {
                                              // CRTACODE is read only when the table has that
                                              // column and is otherwise an empty string. The other
                                              // seven columns are read unconditionally.
                                              CDRNNO = dr.GetString("NDRNNO"),
                                              CDRFNO = dr.GetString("NDRFNO"),
                                              CBOID = dr.GetString("CBOID"),
                                              CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                              DSETUPDATE = dr.GetDateTime("DSETUPDATE"),
                                              NREQUESTEDQUANTITY = dr.GetInt32("NREQUESTEDQUANTITY"),
                                              CSTATUS = dr.GetString("CSTATUS"),
                                              CRTACODE = vDataTable.Columns.Contains("CRTACODE") ? dr.GetString("CRTACODE") : ""

                                          }).ToList();
                // Same branch hit-log entry as the other mappings, naming FillDematPendingDetail.
                if (CurModUser.IsBranchLogin)
                {
                    string vMessage = new StringBuilder()
                         .Append(MethodBase.GetCurrentMethod().Name.ToString()).Append(Environment.NewLine)
                         .Append(lst_modDematPendingDetail.GetType().FullName).Append(Environment.NewLine)
                         .Append(lst_modDematPendingDetail.Count.ToString()).ToString();
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, vMessage);
                }
            }
            catch (Exception ex)
            {
                // Any mapping error is reduced to its message, and the method then returns
                // whatever list was assigned, possibly null.
                Model.ExceptionFormating.SendMessage(ex.Message);
            }
            return lst_modDematPendingDetail;
        }
       
        #endregion
    }
}
