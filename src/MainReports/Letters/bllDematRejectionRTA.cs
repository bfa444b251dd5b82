/*
 * Produces RTA demat rejection data: rows from dalDematRejectionRTA are mapped to
 * modDematRejectionRTA objects numbered per client BOID, then either zipped in a ListContainer by
 * getDematRejectionRTA or returned in a dictionary by getDematRejectionRTAXtraReport. The
 * numbering works like bllDematRejection's and keeps its state in instance fields for the
 * instance's life.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using System.Data;
using DataAccessLayer;
using Model.User;
using Model.MainReports.Letters;
using Model.Settings;
using DataAccessLayer.MainReports.Letters;

namespace BusinessLogicLayer.MainReports.Letters
{
    public sealed class bllDematRejectionRTA
    {
        #region Property
        public modUsers CurModUser { get; set; }
        private string _OldBOID;
        private int _OldIndex;
        /// <summary>
        /// Next index to hand out; never reset, so repeated fills on one instance keep counting
        /// upward.
        /// </summary>
        private int _CurrentIndex = 1;
        #endregion Property
        public bllDematRejectionRTA(modUsers oUser)
        {
            CurModUser = oUser;
        }
        public modZipClass getDematRejectionRTA(DematRejectionRTAParam vDematRejectionRTAParam)
        {
            ListContainer vListContainer = new ListContainer();
            List<modDematRejectionRTA> _listDematRejectionRTA = new List<modDematRejectionRTA>();
            DataTable dataTblDematRejectionRTA = new dalDematRejectionRTA(CurModUser).getDematRejectionRTA(vDematRejectionRTAParam);
            // This path names the table tblClientDetails, while the Xtra path names it
            // tblDematRejectionRTA.
            dataTblDematRejectionRTA.TableName = "tblClientDetails";
            if (dataTblDematRejectionRTA.Rows.Count > 0)
            {
                _listDematRejectionRTA = FillDematRejectionRTA(dataTblDematRejectionRTA);
                vListContainer.AddCollection(_listDematRejectionRTA);
            }
            // An empty result still returns a zipped, empty container after the message.
            if ((dataTblDematRejectionRTA != null) && (dataTblDematRejectionRTA.Rows.Count == 0)) ExceptionFormating.SendMessage("Remat Rejection RTA Details Does Not Exist.");
            return bllBase.ZipWithSerialization(vListContainer);
        }
        /// <summary>
        /// Returns the mapped list under the key "DematRejectionRTA", sending "Record not found"
        /// first when it is empty.
        /// </summary>
        public Dictionary<string, object> getDematRejectionRTAXtraReport(DematRejectionRTAParam vDematRejectionRTAParam)
        {
            Dictionary<string, object> vDicOut = new Dictionary<string, object>();
            List<modDematRejectionRTA> _listDematRejectionRTA = new List<modDematRejectionRTA>();
            DataTable dataTblDematRejectionRTA = new dalDematRejectionRTA(CurModUser).getDematRejectionRTA(vDematRejectionRTAParam);
            dataTblDematRejectionRTA.TableName = "tblDematRejectionRTA";
            if (dataTblDematRejectionRTA.Rows.Count > 0)
            {
                _listDematRejectionRTA = FillDematRejectionRTA(dataTblDematRejectionRTA);
            }
            if ((_listDematRejectionRTA == null) || (_listDematRejectionRTA.Count == 0)) ExceptionFormating.SendMessage("Record not found");
            vDicOut.Add("DematRejectionRTA", _listDematRejectionRTA);
            return vDicOut;
        }
  
        /// <summary>
        /// Consecutive rows with the same CCLIENTBOID share an index; a new BOID gets the next,
        /// e.g. X, X, Y gives 1, 1, 2.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID) return _OldIndex;
            else
            {
                _OldBOID = currentBOID;
                _OldIndex = _OldIndex + 1;
                return _CurrentIndex++;
            }
        }
        private List<modDematRejectionRTA> FillDematRejectionRTA(DataTable vDataTable)
        {
            List<modDematRejectionRTA> vList = null;
            if (vDataTable.Rows.Count == 0) return null;
            
            // Every column is read without an existence check, and unlike bllDematRejection there
            // is no try/catch, so a mapping error reaches the caller.
            vList = vDataTable.Rows.Cast<DataRow>().Select
                (dr => new modDematRejectionRTA
                {
                    INDEX = ApplyIndex(dr.GetString("CCLIENTBOID")),
                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                    CNSDLDPMTRANSACTIONNO = dr.GetString("NNSDLDPMTRANSACTIONNO"),
                    NSERIALNO = dr.GetInt32("NSERIALNO"),
                    CISINCODE = dr.GetString("CISINCODE"),
                    NQUANTITY = dr.GetInt32("NQUANTITY"),
                    DTRANSACTIONDATE = dr.GetDateTime("DTRANSACTIONDATE"),
                    CDPINTERNALREFERENCENO = dr.GetString("CDPINTERNALREFERENCENO"),
                    CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                    CCLIENTSTATUS = dr.GetString("CCLIENTSTATUS"),
                    CRTANAME = dr.GetString("CRTANAME"),
                    CADDRESS1 = dr.GetString("CADDRESS1"),
                    CADDRESS2 = dr.GetString("CADDRESS2"),
                    CADDRESS3 = dr.GetString("CADDRESS3"),
                    CCITY = dr.GetString("CCITY"),
                    CSTATE = dr.GetString("CSTATE"),
                    CPINCODE = dr.GetString("CPINCODE"),
                    CISINSHORTNAME = dr.GetString("CISINSHORTNAME"),
                    CCUSTOMERSTATUS = dr.GetString("CCUSTOMERSTATUS"),
                    NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                    CERRORDESCRIPTION = dr.GetString("CERRORDESCRIPTION"),
                    CRTACODE = dr.GetString("CRTACODE")
                }).ToList();

            // Branch logins log the method name, list type and row count.
            if (CurModUser.IsBranchLogin)
            {
                var message = $"{Environment.NewLine}{System.Reflection.MethodBase.GetCurrentMethod().Name}{Environment.NewLine}{vList.GetType().FullName}{Environment.NewLine}{vList.Count}";
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, message);
            }
            return vList;
        }
    }
}
