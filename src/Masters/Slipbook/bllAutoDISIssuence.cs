/*
 * Supports automatic slip-book issue. It looks up the leaf counts for a slip-book tag, the books
 * for a chosen leaf count, and the client accounts opened on a date, minus those the data layer
 * reports as already existing; it then saves the assignments. Each lookup turns data-access rows
 * into model objects, writes a branch hit log for branch logins and serializes the list. The save
 * method records an optional stop-cheque entry before saving each slip assignment, and every
 * data-access object is built with the user stored by the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Model.Masters.Slipbook;
using DataAccessLayer.Masters.Slipbook;
using Model.Helper;
using Model.Settings;
using System;
using Model;
using System.Data;
using Model.User;
using System.Reflection;
using Model.Masters;
namespace BusinessLogicLayer.Masters.Slipbook
{
    public class bllAutoDISIssuence
    {
        modUsers _modUsers;
        public bllAutoDISIssuence(modUsers vUSer)
        {
            _CurrUser = vUSer;
        }
        public modUsers _CurrUser
        {
            get { return _modUsers; }
            set { _modUsers = value; }
        }
        /// <summary>
        /// This method is used to getLeavesDetails
        /// </summary>
        /// <returns></returns>
        public modZipClass getLeavesDetails(string vSlipBookTag)
        {
            List<FillAllComboBox> lst = new List<FillAllComboBox>();
            dalAutoDISIssuence _dalAutoDISIssuence = new dalAutoDISIssuence(_CurrUser);
            DataTable dtResult = _dalAutoDISIssuence.getLeavesDetails(vSlipBookTag);
            // A missing or empty table is reported through ExceptionFormating.SendMessage. Each
            // row yields only a VALUEMEMBER taken from Nnoleaves.
            if (dtResult == null || dtResult.Rows.Count == 0) ExceptionFormating.SendMessage("Leaves details not found.");
            lst = (from dr in dtResult.Rows.Cast<DataRow>()
                   select new FillAllComboBox
                   {
                       VALUEMEMBER = dr.GetInt32("Nnoleaves"),
                   }).ToList();
            if (_CurrUser.IsBranchLogin) { string logData = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, lst.GetType().FullName, lst.Count); bllHelper.WriteBranchHitLog(_CurrUser.LoginName, logData); }
            return Serialization.Server.Serialize(lst);
        }
        /// <summary>
        /// This method is used to getBookDetails
        /// </summary>
        /// <returns></returns>
        public modZipClass getBookDetails(int vLeaves, string vSlipBookTag)
        {
            List<modAssignSlip> lst = new List<modAssignSlip>();
            dalAutoDISIssuence _dalAutoDISIssuence = new dalAutoDISIssuence(_CurrUser);
            DataTable dtResult = _dalAutoDISIssuence.getBookDetails(vLeaves, vSlipBookTag);
            if (dtResult == null || dtResult.Rows.Count == 0) ExceptionFormating.SendMessage("Book details not found.");
            lst = (from dr in dtResult.Rows.Cast<DataRow>()
                   select new modAssignSlip
                   {
                       NSTARTBOOKNO = dr.GetInt64("Nbooknumber"),
                       NSTARTSLIPNO = dr.GetInt64("Nstartslipno"),
                       NENDSLIPNO = dr.GetInt64("Nendslipno"),
                       CSERIALNOPFX = dr.GetStringWithoutTrim("Cserialnopfx"),
                       CDISFORMAT = dr.GetString("Cdisformat"),
                       NNOOFSLIPSPERBOOK = dr.GetInt32("noofslips"),
                       CSTARTSLIPNO = string.Format("{0}{1}", dr.GetStringWithoutTrim("Cserialnopfx"), dr.GetString("Nstartslipno")),
                       CENDSLIPNO = string.Format("{0}{1}", dr.GetStringWithoutTrim("Cserialnopfx"), dr.GetString("Nendslipno"))
                   }).ToList();
            if (_CurrUser.IsBranchLogin) { string logData = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, lst.GetType().FullName, lst.Count); bllHelper.WriteBranchHitLog(_CurrUser.LoginName, logData); }
            return Serialization.Server.Serialize(lst);
        }
        /// <summary>
        /// This method is used to getNewAccounts
        /// </summary>
        /// <returns></returns>
        public modZipClass getNewAccounts(DateTime vOpeningdt)
        {
            List<modCustomerBOID> lst = null;
            dalAutoDISIssuence _dalAutoDISIssuence = new dalAutoDISIssuence(_CurrUser);
            DataTable dtResult = _dalAutoDISIssuence.getNewAccountdetails(vOpeningdt);
            if (dtResult == null || dtResult.Rows.Count == 0) ExceptionFormating.SendMessage("New Account details not found.");
            lst = (from dr in dtResult.Rows.Cast<DataRow>()
                   select new modCustomerBOID
                   {
                       CCLIENTBOID = dr.GetString("CCLIENTBOID")
                   }).ToList();

            // Builds a quoted, comma-separated list for the existence lookup, doubling any single
            // quote and treating a null BOID as empty. For example, BOIDs A1 and O'B become
            // 'A1','O''B'.
            string sNewAccountNoList = "'" + string.Join("','", lst.Select(x => (x.CCLIENTBOID ?? string.Empty).Replace("'", "''"))) + "'";
            DataTable dtExistingResult = _dalAutoDISIssuence.getExistingNewAccountdetails(sNewAccountNoList);
            if (dtExistingResult != null && dtExistingResult.Rows.Count > 0)
            {
                // Each existing account removes at most one entry from lst: the first one whose
                // BOID matches by exact, case-sensitive comparison. If a BOID appears twice in lst
                // but once here, one copy stays.
                foreach (DataRow item in dtExistingResult.Rows)
                {
                    if (lst != null && lst.Count > 0 && lst.Any(x => x.CCLIENTBOID == Convert.ToString(item["cclientboid"])))
                    {
                        var arrClientDetail = lst.Where(x => x.CCLIENTBOID == Convert.ToString(item["cclientboid"])).ToList();
                        var result = arrClientDetail.ElementAtOrDefault(0);
                        lst.RemoveAt(lst.IndexOf(result));
                    }
                }
            }
            // If every account opened on the date was removed, the already-issued message is sent.
            if (lst == null || lst.Count == 0) ExceptionFormating.SendMessage("Slip Book(s) Already Issued to Clients opened on given date.");

            if (_CurrUser.IsBranchLogin) { string logData = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, MethodBase.GetCurrentMethod().Name, lst.GetType().FullName, lst.Count); bllHelper.WriteBranchHitLog(_CurrUser.LoginName, logData); }

            var data = Serialization.Server.Serialize(lst);
            return data;
        }

        /// <summary>
        /// This method is used to SaveAutoDISIssuence
        /// </summary>
        /// <returns></returns>
        public string SaveAutoDISIssuence(ListContainer vlistcontainer)
        {
            string result = string.Empty;
            dalAssignSlip _dalAssignSlip = new dalAssignSlip(_CurrUser);
            try
            {
                // A null container skips all work, and the method returns an empty string.
                if (vlistcontainer != null)
                {
                    // Both the slip list and the stop-cheque object are fetched with index 0, each
                    // by its requested type.
                    List<modAssignSlip> listmodAssignSlip = vlistcontainer.GetSourceOfType<List<modAssignSlip>>(0);
                    modStopCheckBook mmodStopCheckBook = vlistcontainer.GetSourceOfType<modStopCheckBook>(0);
                    dalStopCheckBook _dalStopCheckBook = new dalStopCheckBook(_CurrUser);
                    // The stop-cheque record is saved before any slip assignment, and only when
                    // one was supplied.
                    if (mmodStopCheckBook != null)
                    {
                        _dalStopCheckBook.SaveStopCheque(mmodStopCheckBook);
                    }

                    dalAssignSlip _dalAssignSlip1 = new dalAssignSlip(_CurrUser);
                    // Each assignment is saved separately. Result is overwritten on every pass, so
                    // only the last save's return reaches the caller, and an empty list leaves it
                    // empty.
                    foreach (modAssignSlip mmAssignSlip in listmodAssignSlip)
                    {
                        result = _dalAssignSlip1.SaveAssignSlipBook(mmAssignSlip);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from either save is passed on as its message text through
                // ExceptionFormating.SendException.
                ExceptionFormating.SendException(ex.Message);
            }
            return result;
        }
    }
}
