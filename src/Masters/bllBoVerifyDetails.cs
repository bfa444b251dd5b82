/*
 * Fetches client records for verification through dalBoVerifyDetails and DalHelpers, maps the
 * returned DataTable rows into model objects and hands them back as modZipClass payloads.
 * GetClientInfo lists clients for a selection, GetClientOtherDetails turns one record's columns
 * into description/value pairs, GetSignature loads BO and POA images, and GetVerifyResult passes a
 * file name through to the data layer. Each call builds its own data-layer object from CurModUser,
 * so the user must be set before any method runs; branch logins also get a hit-log entry from
 * GetClientInfo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.Linq;
using DataAccessLayer;
using Model.Masters;
using Serialization;
using Model.Settings;

namespace BusinessLogicLayer.Masters
{
    public sealed class bllBoVerifyDetails
    {
        /// <summary>
        /// User passed to every data-layer object this class creates; its IsBranchLogin and
        /// LoginName drive the branch hit log.
        /// </summary>
        public Model.User.modUsers CurModUser { get; set; }
        public bllBoVerifyDetails(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }
        public modZipClass GetClientInfo(string CboSelection)
        {
            List<modVerifyBoDetails> lModVerifyBo = null;
            DataTable dt = new DataTable();
            lModVerifyBo = new List<modVerifyBoDetails>();
            dalBoVerifyDetails objdalBoVerifyDetail = new dalBoVerifyDetails(CurModUser);
            dt = objdalBoVerifyDetail.GetBoVerify(CboSelection);
            if (dt.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("Record Not Found");
            // Each row becomes an unselected entry with N set to "Y"; a parallel query does not
            // keep row order, so the list is sorted by client name before it is returned.
            lModVerifyBo = dt.Rows.AsParallel().Cast<DataRow>().Select(dr => new modVerifyBoDetails
                                                               {
                                                                   Select = false,
                                                                   CDPINTERNALREFERENCENO = dr.GetString("CDPINTERNALREFERENCENO"),
                                                                   BoID = dr.GetString("cclientboid"),
                                                                   CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                                                   CMAKER = dr.GetString("CMAKER"),
                                                                   N = "Y"
                                                               }).AsParallel().OrderBy(p=>p.CCLIENTNAME).ToList();
            if (CurModUser.IsBranchLogin)
            {
                // The log text is three lines: method name, list type name and row count, so three
                // clients give "GetClientInfo", the List type's full name, then "3".
                string str = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lModVerifyBo.GetType().FullName, lModVerifyBo.Count);
                 bllHelper.WriteBranchHitLog(CurModUser.LoginName, str);
            }
            return lModVerifyBo.ZipWithSerialization();
        }
        public modZipClass GetClientOtherDetails(string InternalRefNo)
        {
            List<modOtherDetails> lModOtherDetails = null;
            try
            {
                DataTable dtboVerify = new DataTable();
                dalBoVerifyDetails objDalBoVerify = new dalBoVerifyDetails(CurModUser);
                dtboVerify = objDalBoVerify.GetClientOtherDetails(InternalRefNo);
                DataTable dt = new DataTable();
                DataColumn dc = dt.Columns.Add("Description");
                DataRow dRow = dt.NewRow();
                if (dtboVerify.Rows.Count != 0)
                {
                    // One entry is built per column, reading only the first row: Description is
                    // the column's text form and Value is that row's cell as a string, a DBNull
                    // cell giving an empty string; with no rows the list stays null and null is
                    // serialized.
                    lModOtherDetails = dtboVerify.Columns.Cast<DataColumn>().Select(dr => new modOtherDetails
                   {
                       Description = dr.ToString(),
                       Value = Convert.ToString(dtboVerify.Rows[0][dr.ColumnName])
                   }).ToList();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Unlike GetClientInfo, this result is serialized without zipping.
            return lModOtherDetails.SerializationWithoutZip();
        }
        public modZipClass GetSignature(string vClientBOID)
        {
            DataTable dtBoPoaSignature = new DataTable();
            DataSet ds = new DataSet();
            List<object> lstSignature = new List<object>();
            List<modSignature> lModSignature = null;
            DalHelpers objDalhelpers = new DalHelpers(CurModUser);
            ds = objDalhelpers.GetSignature(vClientBOID, null);
            dtBoPoaSignature = ds.Tables[0];
            if (dtBoPoaSignature.Rows.Count != 0)
            {
                // Every element reads row 0 of table 0 for the BO image and row 0 of table 1 for
                // the POA image, the latter null when table 1 is empty; with no rows in table 0
                // the list stays null.
                lModSignature = dtBoPoaSignature.Rows.Cast<DataRow>().Select(dr => new modSignature
                {
                    PSCANNEDIMAGEBO = GetImage(ds.Tables[0]),
                    PSCANNEDIMAGEPOA = ds.Tables[1].Rows.Count > 0 ? GetImage(ds.Tables[1]) : null
                }).ToList();
            }
            // The payload is a one-element outer list whose single item is the signature list, or
            // null.
            lstSignature.Add(lModSignature);
            return lstSignature.SerializationWithoutZip();
        }
        private byte[] GetImage(DataTable dt)
        {
            // A DBNull cell yields null, which is then handed to ConvertImageToByteArray with PNG
            // as the format.
            return ((dt.Rows[0]["pscannedimage"] != DBNull.Value) ? (byte[])dt.Rows[0]["pscannedimage"] : null).ConvertImageToByteArray(ImageFormat.Png);
        }
        public string GetVerifyResult(string fileName)
        {
            dalBoVerifyDetails objDalBoVerify = new dalBoVerifyDetails(CurModUser);
            string retString = objDalBoVerify.GetVerifyResult(fileName);
            // Error text from the data layer is routed to SendException instead of being returned.
            if (Model.ExceptionFormating.HasError(retString))
                Model.ExceptionFormating.SendException(retString);
            // Otherwise the first two characters are dropped, so a result of "abcd" returns "cd".
            return retString.Substring(2);
        }
    }
}
