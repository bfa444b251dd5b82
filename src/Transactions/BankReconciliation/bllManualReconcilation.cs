/*
 * Serves manual bank reconciliation. It lists bank accounts for a combo box, loads the opening
 * balance, bank balance and cash-book entries for a chosen account, and hands a saved file name to
 * the data layer. Each method makes its own dalManualReconcilation with the user set in the
 * constructor. Results are serialised for the caller, and branch logins record a hit-log line with
 * the method name, list type and count.
 */
using BusinessLogicLayer;
using DataAccessLayer.Transactions.BankReconciliation;
using Model;
using Model.Helper;
using Model.Settings;
using Model.Transactions.BankReconciliation;
using Model.User;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;


namespace BusinessLogicLayer.Transactions.BankReconciliation
{
    public class bllManualReconcilation
    {
        public bllManualReconcilation(modUsers oUser)
        {
            CurrUser = oUser;
        }

        private modUsers CurrUser
        {
            get;
            set;
        }

        public modZipClass getBankDetails()
        {
            dalManualReconcilation odalManualReco = new dalManualReconcilation(CurrUser);

            DataTable BankDetail = odalManualReco.getBankDetails();

            // A missing or empty result is reported through SendMessage with a fixed text before
            // the rows are mapped.
            if (BankDetail == null || BankDetail.Rows.Count == 0) Model.ExceptionFormating.SendMessage("Bank Details not found.");

            // The account name becomes the displayed text, and the account code is the value
            // behind it.
            List<FillAllComboBox> objLBankDetail = (from DataRow dr in BankDetail.Rows
                                                    select new FillAllComboBox()
                                                    {
                                                        DISPLAYMEMBER = BLLExtension.GetString(dr, "Caccountname"),
                                                        StringValueMember = BLLExtension.GetString(dr, "Caccountcode")
                                                    }).ToList();

            if (CurrUser.IsBranchLogin)
            {
                string strMessage = (string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, objLBankDetail.GetType().FullName, objLBankDetail.Count));

                bllHelper.WriteBranchHitLog(CurrUser.LoginName, strMessage);
            }

            return Serialization.Server.Serialize(objLBankDetail);
        }

        public modZipClass getManualRecoDetails(modManualReco modParam, out double? OpeningBalance, out double? bankBalance)
        {
            // The data set is read by position: table 0 holds the opening balance and table 1
            // holds the bank balance, each in the first cell of its first row, while table 2 holds
            // the entries.
            DataSet ManulRecoDetails = new dalManualReconcilation(CurrUser).getRecoData(modParam);

            List<modManualReco> objModManualReco = null;

            // Both outputs start as null and stay null when their table has no rows, so callers
            // must handle a missing balance.
            OpeningBalance = null;
            bankBalance = null;

            string strMessage;

            try
            {
                if (ManulRecoDetails != null && ManulRecoDetails.Tables.Count > 0)
                {
                    if (ManulRecoDetails.Tables[0].Rows.Count > 0)
                        OpeningBalance = Convert.ToDouble(ManulRecoDetails.Tables[0].Rows[0][0]);

                    if (ManulRecoDetails.Tables[1].Rows.Count > 0)
                        bankBalance = Convert.ToDouble(ManulRecoDetails.Tables[1].Rows[0][0]);

                    if (ManulRecoDetails.Tables[2].Rows.Count > 0)
                    {
                        objModManualReco = (from DataRow dr in ManulRecoDetails.Tables[2].Rows
                                            select new modManualReco()
                                            {
                                                // An entry with a positive NBANKRECO is shown as
                                                // already selected (NSELECT 1); otherwise the stored
                                                // NSELECT is used. When NBANKRECO is non-zero, its
                                                // digits are split into the first four, the next two
                                                // and the last two, then rebuilt as
                                                // last/middle/first for CCLEARANCEDATE. An
                                                // eight-digit YYYYMMDD value therefore comes out as
                                                // DD/MM/YYYY, while a zero keeps the stored
                                                // CCLEARANCEDATE.
                                                DCASHBANKDATE = BLLExtension.GetNullableDateTime(dr, "DCASHBANKDATE"),
                                                CVOUCHERNUMBER = BLLExtension.GetString(dr, "CVOUCHERNUMBER"),
                                                CACCOUNTCODE = BLLExtension.GetString(dr, "CACCOUNTCODE"),
                                                CACCOUNTNAME = BLLExtension.GetString(dr, "CACCOUNTNAME"),
                                                CCHEQUENUMBER = BLLExtension.GetString(dr, "CCHEQUENUMBER"),
                                                CENTRYDESCRIPTION = BLLExtension.GetString(dr, "CENTRYDESCRIPTION"),
                                                NCR = BLLExtension.GetNullableDouble(dr, "NCR", 2),
                                                NDR = BLLExtension.GetNullableDouble(dr, "NDR", 2),
                                                NBANKRECO = BLLExtension.GetNullableInt32(dr, "NBANKRECO"),
                                                NSELECT = (BLLExtension.GetInt64(dr, "NBANKRECO") > 0 ? (int?)1 : BLLExtension.GetInt32(dr, "NSELECT")),
                                                CCLEARANCEDATE = (((Convert.ToString(BLLExtension.GetInt64(dr, "NBANKRECO")).Trim() != String.Empty)) && (BLLExtension.GetInt64(dr, "NBANKRECO") != 0) ? string.Format(@"{2}/{1}/{0}", Convert.ToString(BLLExtension.GetInt64(dr, "NBANKRECO")).Substring(0, 4), Convert.ToString(BLLExtension.GetInt64(dr, "NBANKRECO")).Substring(4, 2), Convert.ToString(BLLExtension.GetInt64(dr, "NBANKRECO")).Substring(6, 2)) : BLLExtension.GetString(dr, "CCLEARANCEDATE"))
                                            }).ToList();

                        if (CurrUser.IsBranchLogin)
                        {
                            strMessage = (string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, objModManualReco.GetType().FullName, objModManualReco.Count));

                            bllHelper.WriteBranchHitLog(CurrUser.LoginName, strMessage);
                        }
                    }
                    else Model.ExceptionFormating.SendMessage("Reconcile details not found.");
                }
                else
                    Model.ExceptionFormating.SendMessage("No Details found.");
            }
            catch (Exception ex)
            {
                // Any exception while reading the tables, such as a conversion failure or a
                // missing table, is passed on through SendException with only its message. The
                // method then still serialises the list, which is null if mapping never completed.
                Model.ExceptionFormating.SendException("Exception", ex.Message);
            }

            Model.Settings.modZipClass objmod = Serialization.Server.Serialize(objModManualReco);
            return objmod;
        }

        public string saveManualReco(string FileName)
        {
            // The data layer does the save from the named file, and its message is returned
            // unchanged.
            string strMessage = new dalManualReconcilation(CurrUser).saveManualReco(FileName);

            return strMessage;
        }
    }
}
