/// <summary>
/// Purpose  : Business Logic for Internal Rejection
/// </summary>

#region NameSpaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model.Settings;
using System.Reflection;
using Model.Transactions;
using DataAccessLayer;

#endregion

namespace BusinessLogicLayer.Transactions
{
    public class bllInternalRejection
    {
        #region Members

        /// <summary>
        /// Backing store for CurModUser. The user object kept here is handed to every data-access
        /// object this class creates, and its IsBranchLogin and LoginName drive the branch hit log.
        /// </summary>
        private Model.User.modUsers bje;

        public Model.User.modUsers CurModUser
        {
            get { return bje; }
            set { bje = value; }
        }

        #endregion

        /// <summary>
        /// Constructor for Internal Instruction
        /// </summary>
        /// <param name="oUser"></param>
        public bllInternalRejection(Model.User.modUsers oUser)
        {
            // The user must be set here before any method runs. Each method builds its data-access
            // objects from CurModUser, and FillSerialDetail and FillDetails read IsBranchLogin
            // from it.
            CurModUser = oUser;
        }

        /// <summary>
        /// Fetch Serial Details on specified Slipno and Slip book Tag
        /// </summary>
        /// <param name="vSlipno"></param>
        /// <param name="vSlipbookTag"></param>
        /// <returns></returns>
        public Model.Settings.modZipClass getRejctionSerialDetail(long? vSlipno, string vSlipbookTag)
        {
            DataAccessLayer.Transactions.dalInternalRejection objDal = new DataAccessLayer.Transactions.dalInternalRejection(CurModUser);
            modInternalRejection odm = null;
            DataTable dt = null;
            // Tags other than D, R and RP are looked up in the slip master and checked for an
            // existing instruction. D, R and RP skip the master and only look for an existing
            // rejection record, so odm is still null when it is serialized on that branch.
            if (vSlipbookTag != "D" && vSlipbookTag != "R" && vSlipbookTag != "RP")
            {
                dt = objDal.getSlipDetail(vSlipno, vSlipbookTag);
                // The empty result is reported before mapping, because FillSerialDetail returns
                // the first mapped row and needs at least one.
                if (dt.Rows.Count == 0)
                    Model.ExceptionFormating.SendMessage("Record not found in Master");
                odm = FillSerialDetail(dt, vSlipno, vSlipbookTag);
                // dt is reused for a second query whose first cell holds a count. For example, a
                // count of 1 means an instruction already exists for this serial, and that is
                // reported.
                dt = objDal.chkSerialNo(vSlipno, vSlipbookTag);
                if (Convert.ToInt32(dt.Rows[0][0]) > 0)
                    Model.ExceptionFormating.SendMessage("Instruction for this Serial No Already Exist");
            }
            else
            {
                dt = objDal.getRejectionDetail(vSlipno, vSlipbookTag);
                // Any returned row counts as an existing instruction. A null table is treated like
                // an empty one.
                if (dt != null && dt.Rows.Count != 0)
                    Model.ExceptionFormating.SendMessage("Instruction for this Serial No Already Exist");
            }
            // The stop check runs on both branches, after the existence checks. A null, empty or
            // whitespace reason means the serial is not stopped.
            string strErrorMsg = getSerialIsStop(vSlipno, vSlipbookTag);
            if (!string.IsNullOrWhiteSpace(strErrorMsg))
                Model.ExceptionFormating.SendMessage("Serial No is Stopped Due to" + strErrorMsg);
            return Serialization.Server.Serialize(odm);
        }

        /// <summary>
        /// Whether Serial No is stopped or not
        /// </summary>
        /// <param name="SLIPNO"></param>
        /// <param name="SlipbookTag"></param>
        /// <returns></returns>
        public string getSerialIsStop(long? SLIPNO, string SlipbookTag)
        {
            // Delegates to the pay-in data access, passing an empty string as the third argument.
            // The returned text is the stop reason, which getRejctionSerialDetail tests with
            // IsNullOrWhiteSpace.
            DataAccessLayer.Transactions.dalPayInInstruction objdalpayin = new DataAccessLayer.Transactions.dalPayInInstruction(CurModUser);
            string SerialNoStat = objdalpayin.getSerialIsStop(SLIPNO, SlipbookTag, "");
            return SerialNoStat;
        }

        /// <summary>
        /// Fil Serial Details on to Object Model
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="vSlipbookTag"></param>
        /// <returns></returns>
        private modInternalRejection FillSerialDetail(DataTable dt, long? vSlipno, string vSlipbookTag)
        {
            List<modInternalRejection> obj = null;
            // The serial number and both tag fields come from the parameters rather than the row,
            // so every mapped item carries the same serial and CBOOKTYPE always equals
            // CSLIPBOOKTAG. Only the client ID, client name and prefix are read from the table.
            obj = (from DataRow dr in dt.Rows
                   select new Model.Transactions.modInternalRejection
                   {
                       NSERIALNO = vSlipno,
                       CSLIPBOOKTAG = vSlipbookTag,
                       CBOOKTYPE = vSlipbookTag,
                       CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                       CCLIENTNAME = dr.GetString("Cclientname"),
                       CPREFIX = dr.GetString("CSERIALNOPFX")
                   }).ToList();
            if (CurModUser.IsBranchLogin)
            {
                // The log text is three lines: the method name, the list's full type name and the
                // row count.
                string LogMessage = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, obj.GetType().FullName, obj.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, LogMessage);
            }
            // ElementAt(0) throws ArgumentOutOfRangeException when the table had no rows. Any
            // extra rows are mapped but not returned.
            return obj.ElementAt(0);
        }

        /// <summary>
        /// Fetch Rejection Detail on basis of Slip and book tag
        /// </summary>
        /// <param name="vslipno"></param>
        /// <param name="vSlipBookTag"></param>
        /// <returns></returns>
        public Model.Settings.modZipClass getRejectionDetail(long? vslipno, string vSlipBookTag)
        {
            // Creating the Data Access Layer Object
            DataAccessLayer.Transactions.dalInternalRejection objDAL = new DataAccessLayer.Transactions.dalInternalRejection(CurModUser);
            var dt = default(DataTable);
            dt = objDAL.getRejectionDetail(vslipno, vSlipBookTag);

            // To Check whether rejection details are there 
            if (dt == null || dt.Rows.Count == 0)
            {
                Model.ExceptionFormating.SendMessage("Record Not Found");
                return null;
            }
            else
                // Fill the rejection details under the Object Model 
                return Serialization.Server.Serialize(FillDetails(dt, vSlipBookTag));
        }

        /// <summary>
        /// Fill Details on Object Model
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="vSlipBookTag"></param>
        /// <returns></returns>
        public List<modInternalRejection> FillDetails(DataTable dt, string vSlipBookTag = null)
        {
            List<modInternalRejection> obj = null;
            // Columns are matched by the names as written. Cisinshortname fills CCOMPANYNAME and
            // ccompanyname fills COTHERCOMPANYNAME, and the client and both company names are
            // trimmed.
            obj = (from DataRow dr in dt.Rows
                   select new Model.Transactions.modInternalRejection
                   {
                       // When vSlipBookTag is null or whitespace, as it is from getSearchDetails,
                       // CBOOKTYPE falls back to the row's CSLIPBOOKTAG. SerialnoWithPreFix joins
                       // the trimmed prefix to the serial padded to ten digits, so prefix "AB "
                       // with serial 1234 gives "AB0000001234".
                       NSERIALNO = dr.GetInt64("Nserialno"),
                       NINSTRUCTIONTYPE = dr.GetInt32("NINSTRUCTIONTYPE"),
                       CSLIPBOOKTAG = dr.GetString("CSLIPBOOKTAG"),
                       CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                       CCLIENTNAME = dr.GetString("Cclientname").Trim(),
                       CISINCODE = dr.GetString("CISINCODE"),
                       NQUANTITY = dr.GetInt32("NQUANTITY"),
                       CCOMPANYNAME = dr.GetString("Cisinshortname").Trim(),
                       COTHERCOMPANYNAME = dr.GetString("ccompanyname").Trim(),
                       CREASONCODE = dr.GetString("CREASONCODE"),
                       CREASONDES = dr.GetString("CREJECTIONREASON"),
                       CBOOKTYPE = string.IsNullOrWhiteSpace(vSlipBookTag) ? dr.GetString("CSLIPBOOKTAG") : vSlipBookTag,
                       DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                       CREMARKS = dr.GetString("CREMARKS"),
                       CPREFIX = dr.GetString("cserialnopfx"),
                       CROWID = dr.GetString("ROWID"),
                       CINSTRUCTIONTYPE = dr.GetString("CINSTRUCTIONTYPE"),
                       COPERATOR = dr.GetString("COPERATOR"),
                       SerialnoWithPreFix = dr.GetString("cserialnopfx").Trim() + (dr.GetInt64("Nserialno").ToString().PadLeft(10, '0'))
                   }).ToList();
            if (CurModUser.IsBranchLogin)
            {
                // Same three-line log as in FillSerialDetail, here with the count of every mapped
                // row.
                string LogMessage = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, obj.GetType().FullName, obj.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, LogMessage);
            }
            return obj;
        }

        /// <summary>
        /// Save Internal Rejection
        /// </summary>
        /// <param name="vmodInternalRejection"></param>
        /// <returns></returns>
        public string SaveInternalRejection(modInternalRejection vmodInternalRejection)
        {
            //// Creating a Object of Data Access Layer
            DataAccessLayer.Transactions.dalInternalRejection objDAL = new DataAccessLayer.Transactions.dalInternalRejection(CurModUser);
            string errMessage = string.Empty;
            errMessage = objDAL.SaveIntenalRejection(vmodInternalRejection);
            // The DAL returns a status string, and HasError decides from it whether the save
            // failed. In that case the whole string is passed to SendMessage.
            if (Model.ExceptionFormating.HasError(errMessage))
            {
                Model.ExceptionFormating.SendMessage(errMessage);
            }
            // The first two characters of the status string are dropped before it is returned, so
            // the string must be at least two characters long or Substring throws.
            return errMessage.Substring(2);
        }

        /// <summary>
        /// Gets the Details between the specified date and book type
        /// </summary>
        /// <param name="StartDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="vBookType"></param>
        /// <returns></returns>
        public Model.Settings.modZipClass getSearchDetails(DateTime StartDate, DateTime EndDate, string vBookType)
        {
            DataTable dt = null;
            DataAccessLayer.Transactions.dalInternalRejection objdalInternalRejection = new DataAccessLayer.Transactions.dalInternalRejection(CurModUser);
            // The book type goes straight to the DAL as the filter. The rows are then mapped
            // through FillDetails without a tag, so each item's CBOOKTYPE comes from its own row.
            dt = objdalInternalRejection.getSearchDetails(StartDate, EndDate, vBookType);
            if (dt == null || dt.Rows.Count == 0)
            {
                // As in getRejectionDetail, a null or empty table yields a message and a null
                // return instead of an empty list.
                Model.ExceptionFormating.SendMessage("Records not found.");
                return null;
            }
            else
                return Serialization.Server.Serialize(FillDetails(dt));
        }
    }
}
