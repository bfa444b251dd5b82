/*
 * Loads the bank-statement side and the cash-book side of an automatic reconciliation for one
 * account and reconciliation type. It maps each side to a list of models and returns both
 * serialised together, while saving is passed straight to the data layer. Each public method
 * builds a fresh dalAutoReconciliation with the user held in CurModUser, so the constructor must
 * be given the user before either call. Branch logins also get a hit-log entry with the row
 * counts.
 */
using DataAccessLayer.Transactions;
using DataAccessLayer.Transactions.BankReconciliation;
using Model;
using Model.Settings;
using Model.Transactions.BankReconciliation;
using Model.User;
using System;
using System.Data;
using System.Linq;
using System.Reflection;


namespace BusinessLogicLayer.Transactions.BankReconciliation
{
    public class bllAutoReconciliation
    {
        /// <summary>
        /// The user whose context every data-layer call and the branch hit log use; it is set once
        /// by the constructor.
        /// </summary>
        public modUsers CurModUser { get; set; }  

        public bllAutoReconciliation(modUsers oUser)
        {
            CurModUser = oUser;             
        }

         
        public modZipClass getAutoReconciliation(string accountCode ,string recotype)
        {
            var listContainer = new ListContainer();

            // The data set must hold at least two tables: the first holds bank-statement rows and
            // the second holds cash-book rows for the account.
            DataSet vDataSet = new dalAutoReconciliation(CurModUser).getAutoRecoData(accountCode,recotype);

            var vModBank = (from DataRow dr in vDataSet.Tables[0].Rows
                            select new modBankStatementAutoReco()
                            {
                                DTRANDATE = BLLExtension.GetNullableDateTime(dr, "DTRANDATE"),
                                CCHEQUENO = BLLExtension.GetString(dr, "CCHEQUENO"),
                                CPARTICULARS = BLLExtension.GetString(dr, "CPARTICULARS"),
                                NDEBITAMOUNT = BLLExtension.GetNullableDouble(dr, "NDEBITAMOUNT", 2),
                                NCREDITAMOUNT = BLLExtension.GetNullableDouble(dr, "NCREDITAMOUNT", 2),
                                CVOUCHERNUMBER = BLLExtension.GetString(dr, "CVOUCHERNUMBER"),
                                NENTRYNUMBER = BLLExtension.GetInt64(dr, "NENTRYNUMBER"),
                                NBANKRECO = BLLExtension.GetInt32(dr, "NBANKRECO"),
                                CDEPOSITBRANCH = BLLExtension.GetString(dr, "CDEPOSITBRANCH")
                            }).ToList();

            listContainer.Add(vModBank);

            // The cash-book rows use the same column names as the bank rows (CVOUCHERNUMBER,
            // CCHEQUENO, NDEBITAMOUNT, NCREDITAMOUNT, NBANKRECO), but they land in the
            // cash-prefixed properties so both lists can sit side by side.
            var vModCashBank = (from DataRow dr in vDataSet.Tables[1].Rows
                                select new modCashBankAutoReco()
                                {
                                    CCASHVOUCHERNUMBER = BLLExtension.GetString(dr, "CVOUCHERNUMBER"),
                                    DCASHBANKDATE = BLLExtension.GetNullableDateTime(dr, "DCASHBANKDATE"),
                                    CCASHCHEQUENO = BLLExtension.GetString(dr, "CCHEQUENO"),
                                    CENTRYDESCRIPTION = BLLExtension.GetString(dr, "CENTRYDESCRIPTION"),
                                    NCASHCREDITAMOUNT = BLLExtension.GetNullableDouble(dr, "NCREDITAMOUNT", 2),
                                    NCASHDEBITAMOUNT = BLLExtension.GetNullableDouble(dr, "NDEBITAMOUNT", 2),
                                    CBRANCHCODE = BLLExtension.GetString(dr, "CBRANCHCODE"),                                    
                                    NCASHBANKRECO = BLLExtension.GetInt32(dr, "NBANKRECO"),
                                    CFINANCIALYEAR = BLLExtension.GetString(dr, "CFINANCIALYEAR"),
                                    CUPD = BLLExtension.GetString(dr, "CUPD"),
                                    NCOL = BLLExtension.GetString(dr, "NCOL")
                                }).ToList();

            // The container holds the bank list first and the cash-book list second, following
            // table order.
            listContainer.Add(vModCashBank);

            if (CurModUser.IsBranchLogin)
            {
                // The first block ends with a newline, so the second block appended after it
                // starts on its own line. Each block is the method name, the list type name and
                // the row count, one per line.
                var strMessage = "{1}{0}{2}{0}{3}{0}";
                strMessage = string.Format(strMessage,Environment.NewLine, MethodBase.GetCurrentMethod().Name, vModBank.GetType().FullName, vModBank.Count);
                strMessage = strMessage + string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vModCashBank.GetType().FullName, vModCashBank.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strMessage);
            }
            return Serialization.Server.Serialize(listContainer);
        }


        public string SaveReco(modAutoReconciliation modparam)
        {
            // Returns whatever message the data layer's SaveAutoReco gives, with no checks made
            // here.
            return new dalAutoReconciliation(CurModUser).SaveAutoReco(modparam);
        }
    }

}
