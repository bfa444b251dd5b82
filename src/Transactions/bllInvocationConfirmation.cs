/*
 * Reads invocation confirmation records for a client and saves a confirmation, as a thin layer
 * over dalInvocationConfirmation. Both methods build that data-access object from the user held in
 * CurModUser. getInvokConfirm maps every returned row into a modInvocationConfirmation and hands
 * the list to Serialization.Server.Serialize. SaveInvokConfirm forwards the model and trims the
 * DAL's result string before returning it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security;
using System.Data;
using Model.Transactions;
using DataAccessLayer.Transactions;

namespace BusinessLogicLayer.Transactions
{
    public class bllInvocationConfirmation
    {
        #region Members

        /// <summary>
        /// Backing field for CurModUser. The user it holds is passed to each
        /// dalInvocationConfirmation and supplies IsBranchLogin and LoginName for the hit log.
        /// </summary>
        private Model.User.modUsers bjf;

        public Model.User.modUsers CurModUser
        {
            get { return bjf; }
            set { bjf = value; }
        }

        #endregion

        public bllInvocationConfirmation(Model.User.modUsers objUser)
        {
            CurModUser = objUser;
        }

        public Model.Settings.modZipClass getInvokConfirm(string _ClientID)
        {
            // Because the list starts empty, a client with no rows gets an empty serialized list
            // rather than null.
            List<modInvocationConfirmation> obj = new List<modInvocationConfirmation>();
            DataAccessLayer.Transactions.dalInvocationConfirmation dalObj = new dalInvocationConfirmation(CurModUser);
            DataTable dt = dalObj.getInvokConfirm(_ClientID);
            // Mapping and the branch hit log happen only when the table has rows.
            if (dt.Rows.Count != 0)
            {
                obj = (from DataRow dr in dt.Rows
                       select new Model.Transactions.modInvocationConfirmation
                       {
                           // The four date columns are read as nullable, so missing dates stay
                           // null. Counters such as Nserialno, Nbatchno and Nquantity are read as
                           // Int32, and the four rejection code columns are copied as strings.
                           CAGREEMENTNO = dr.GetString("Cagreementno"),
                           CISINCODE = dr.GetString("Cisincode"),
                           ISINNAME = dr.GetString("Isinname"),
                           CPLEDGORBOID = dr.GetString("Cpledgorboid"),
                           CLIENTNAME = dr.GetString("Clientname"),
                           DTRANSACTIONDATE = dr.GetNullableDateTime("Dtransactiondate"),
                           DPLEDGERELEASEDATE = dr.GetNullableDateTime("Dpledgereleasedate"),
                           CMAKER = dr.GetString("Cmaker"),
                           CCHECKER = dr.GetString("Cchecker"),
                           NSERIALNO = dr.GetInt32("Nserialno"),
                           CINSTRUCTIONTYPE = dr.GetString("Cinstructiontype"),
                           CSTATUSFLAG = dr.GetString("Cstatusflag"),
                           CPLEDGEEDPID = dr.GetString("Cpledgeedpid"),
                           DDATEOFPLEDGE = dr.GetNullableDateTime("Ddateofpledge"),
                           DLOCKINDATE = dr.GetNullableDateTime("Dlockindate"),
                           NBATCHNO = dr.GetInt32("Nbatchno"),
                           NFILETYPE = dr.GetInt32("Nfiletype"),
                           NLOCKINCODE = dr.GetInt32("Nlockincode"),
                           NQUANTITY = dr.GetInt32("Nquantity"),
                           NSUBTRANSACTION = dr.GetInt32("Nsubtransaction"),
                           NTRANSACTION = dr.GetInt32("Ntransaction"),
                           CINSTRUCTIONREFERENCENO = dr.GetString("Cinstructionreferenceno"),
                           NORDERREFNO = dr.GetInt32("Norderrefno"),
                           CREJECTIONCODE1 = dr.GetString("Crejectioncode1"),
                           CREJECTIONCODE2 = dr.GetString("Crejectioncode2"),
                           CREJECTIONCODE3 = dr.GetString("Crejectioncode3"),
                           CREJECTIONCODE4 = dr.GetString("Crejectioncode4"),
                       }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    // Writes the method name, the list's type name and the row count on separate
                    // lines under the user's login name.
                    string LogMessage = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, obj.GetType().FullName, obj.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, LogMessage);
                }
            }
            return Serialization.Server.Serialize(obj);
        }

        public string SaveInvokConfirm(modInvocationConfirmation objInvokConfirm)
        {
            string result = string.Empty;
            dalInvocationConfirmation dalobj = new dalInvocationConfirmation(CurModUser);
            result = dalobj.SaveInvokConfirm(objInvokConfirm);
            // The DAL result is returned with its first two characters removed, and this method
            // applies no error test. The string must hold at least two characters or Substring
            // throws.
            return result.Substring(2);
        }
    }
}
