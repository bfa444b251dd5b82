/*
 * Fetches bank statement rows through dalBankStatement for the current user and maps each row to a
 * modBankStatement. Each record carries the date, cheque, particulars, deposit branch, credit,
 * debit, voucher and running balance. The list is returned in a ListContainer compressed by
 * bllBase.ZipListContainer.
 */
using DataAccessLayer.MainReports;
using Model;
using Model.Helper;
using Model.MainReports;
using Model.Settings;
using Model.User;
using Serialization;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace BusinessLogicLayer.MainReports
{
   public  class bllBankStatement
   {
        /// <summary>
        /// Holds the user given to the constructor; it is passed only to the data layer.
        /// </summary>
        private modUsers _CurModUser;
        public modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }

       public bllBankStatement(modUsers oUser)
       {
           CurModUser = oUser;   
       }

       public modZipClass getBankStatement(modBankStatement vmodBankStatement)
       {
           dalBankStatement demodBankStatement = new dalBankStatement(CurModUser);
           ListContainer vResult = new ListContainer();
           DataTable dtReport = demodBankStatement.getBankStatement(vmodBankStatement);
           List<modBankStatement> ListBankStatement = new List<modBankStatement>();
           // With zero rows, the list stays empty and SendException reports Record Not Found. This
           // class writes no branch hit log.
           if (dtReport.Rows.Count == 0)
           {
               ExceptionFormating.SendException("Record Not Found");
           }
           else
           {
               ListBankStatement = dtReport.Rows.Cast<DataRow>().Select(dr => new modBankStatement()
               {
                   DTRANDATE = dr.GetDateTime("DTRANDATE"),
                   CCHEQUENO = dr.GetString("CCHEQUENO"),
                   CPARTICULARS = dr.GetString("CPARTICULARS"),
                   CDEPOSITBRANCH = dr.GetString("CDEPOSITBRANCH"),
                   NCREDITAMOUNT = dr.GetNullableDouble("NCREDITAMOUNT"),
                   NDEBITAMOUNT = dr.GetNullableDouble("NDEBITAMOUNT"),
                   CVOUCHERNUMBER = dr.GetString("CVOUCHERNUMBER"),
                   RBALANCE = dr.GetNullableDouble("RBALANCE"),
               }).ToList();
           }
       
           vResult.Add(ListBankStatement);
           // Unlike the other report classes here, the result goes through
           // bllBase.ZipListContainer instead of Server.Serialize.
           return bllBase.ZipListContainer(vResult);
       }
   }
}
