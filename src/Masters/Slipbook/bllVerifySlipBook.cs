/*
 * Loads the slip books issued within a date range for verification and saves a verified book.
 * getVerifyBooks creates a new dalVerifySlipBook for the stored user and maps each row to
 * modVerifySlipBook. It also brings the start and end cheque numbers to one width through
 * CheckSlipBook and serializes the list directly. SaveVerifyBook checks the data layer's status
 * string for an error and returns it with its first two characters removed. Branch logins log the
 * method name, list type and count.
 */
using System;
using System.Collections.Generic;
using DataAccessLayer.Masters.Slipbook;
using Microsoft.SqlServer.Server;
using System.Data;
using System.Linq;

namespace BusinessLogicLayer.Masters.Slipbook
{
    public sealed class bllVerifySlipBook
    {
        #region Global Variable
        Model.User.modUsers _ModUser;
        public Model.User.modUsers CurModUser
        {
            get { return _ModUser; }
            set { _ModUser = value; }
        }
        #endregion

        public bllVerifySlipBook(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

        public Model.Settings.modZipClass getVerifyBooks(DateTime vFromDate, DateTime vToDate)
        {
            DataAccessLayer.Masters.Slipbook.dalVerifySlipBook objdalVerifyBook = new dalVerifySlipBook(CurModUser);
            System.Data.DataTable dt = objdalVerifyBook.getVerifyBooks(vFromDate, vToDate);
            List<Model.Masters.Slipbook.modVerifySlipBook> objmodSlipBook = null;

            if (dt.Rows.Count == 0)
                Model.ExceptionFormating.SendMessage("No Records found.");
            objmodSlipBook = (from dr in dt.Rows.Cast<System.Data.DataRow>()
                              select new Model.Masters.Slipbook.modVerifySlipBook
                              {
                                  CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                  CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                  CSLIPBOOK = dr.GetString("CSLIPBOOK"),
                                  NBOOKNUMBER = dr.GetInt64("NBOOKNUMBER"),
                                  NSTARTCHEQUENO = CheckSlipBook(dr.GetString("CSTARTCHEQUENO")),
                                  NENDCHEQUENO = CheckSlipBook(dr.GetString("CENDCHEQUENO")),
                                  NTOTALCHEQUES = dr.GetInt64("NTOTALCHEQUES"),
                                  DISSUEDON = dr.GetDateTime("DISSUEDON"),
                                  COPERATOR = dr.GetString("COPERATOR"),
                              }).ToList();
            if (CurModUser.IsBranchLogin)
            {
                string dataToAppend = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, objmodSlipBook.GetType().FullName, objmodSlipBook.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, dataToAppend);
            }
            return Serialization.Server.Serialize(objmodSlipBook);
        }

        public string SaveVerifyBook(Model.Masters.Slipbook.modVerifySlipBook objVerifyBook)
        {
            DataAccessLayer.Masters.Slipbook.dalVerifySlipBook objdalVerifyBook = new dalVerifySlipBook(CurModUser);
            string vResult = objdalVerifyBook.SaveVerifyBook(objVerifyBook);
            // HasError checks the status string and SendException receives it on error. The part
            // after the two-character prefix is returned.
            if (Model.ExceptionFormating.HasError(vResult))
                Model.ExceptionFormating.SendException(vResult);
            return vResult.Substring(2);
        }

        /// <summary>
        /// Returns null or empty input unchanged. Input of up to 10 characters is zero-filled to 10
        /// digits and then prefixed with two spaces, for example "123" gives "  0000000123".
        /// </summary>
        public string CheckSlipBook(string ChequeNo)
        {
            if (!string.IsNullOrEmpty(ChequeNo))
            {
                // Inputs of 11 characters or more pass through unchanged. An already formatted
                // 12-character value such as "  0000000123" is therefore not padded again, and a
                // second call gives the same result.
                if (ChequeNo.Length < 11)
                {
                    return string.Format("  {0}{1}", new string('0', 10 - ChequeNo.Length), ChequeNo);
                }
                else
                    return ChequeNo;
            }
            else
                return ChequeNo;
        }
    }
}
