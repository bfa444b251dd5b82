/*
 * Builds the cash and bank register for one account. dalCashBankRegister, created with the current
 * user, returns the register table. Each row becomes a modCashBankRegister stamped with the
 * requested account's code and name taken from the parameter. The list itself, not a container, is
 * handed to Server.Serialize, and branch logins also get a hit log entry with the method name,
 * list type and row count.
 */
using DataAccessLayer.MainReports;
using Model;
using Model.Helper;
using Model.MainReports;
using Model.Settings;
using Model.User;
using Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BusinessLogicLayer.MainReports
{
    public class bllCashBankRegister
    {
        /// <summary>
        /// Holds the user given to the constructor; it feeds the data layer and the branch-login
        /// check.
        /// </summary>
        private modUsers _CurModUser;
        public modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }

        public bllCashBankRegister(modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        public modZipClass getCashBankRegister(modCashBankRegisterParam vParam)
        {
            dalCashBankRegister demodCashBankRegister = new dalCashBankRegister(CurModUser);
            ListContainer vResult = new ListContainer();
            DataTable dtReport = demodCashBankRegister.getCashBankRegister(vParam);
            List<modCashBankRegister> listCashBankRegister = new List<modCashBankRegister>();
            if (dtReport.Rows.Count == 0)
            {
                ExceptionFormating.SendException("Record Not Found");
            }
            else
            {
                // CBCODE and CBNAME come from vParam, so every row repeats the selected account.
                // For the Columnwise report type, the account name and description pass through
                // bllFinacial.FormateScript with 15 as the second argument; other types keep the
                // raw strings. Some column names differ from the field names: RECEIPTS becomes
                // CRECEIPTS, OPENINGBALANCE becomes NOPENINGBALANCE and CLASTMODIFIEDBY becomes
                // CMAKER. NBALANCE is read with GetDouble, while the other amounts use
                // GetNullableDouble.
                listCashBankRegister = dtReport.Rows.Cast<DataRow>().Select(dr => new modCashBankRegister()
                {
                    CBCODE = vParam.CACCOUNTCODE,
                    CBNAME = vParam.CACCOUNTNAME,
                    DCASHBANKDATE = dr.GetDateTime("DCASHBANKDATE"),
                    CVOUCHERNUMBER = dr.GetString("CVOUCHERNUMBER"),
                    CHEQUENUMBER = dr.GetString("CHEQUENUMBER"),
                    CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                    CACCOUNTNAME = vParam.ReportType == Model.Settings.ReportType.Columnwise ? bllFinacial.FormateScript(dr.GetString("CACCOUNTNAME"), 15) : dr.GetString("CACCOUNTNAME"),
                    CENTRYDESCRIPTION = vParam.ReportType == Model.Settings.ReportType.Columnwise ? bllFinacial.FormateScript(dr.GetString("CENTRYDESCRIPTION"), 15) : dr.GetString("CENTRYDESCRIPTION"),
                    CRECEIPTS = dr.GetNullableDouble("RECEIPTS"),
                    PAYMENTS = dr.GetNullableDouble("PAYMENTS"),
                    NVOUCHERAMOUNT=dr.GetNullableDouble("NVOUCHERAMOUNT"),
                    NOPENINGBALANCE = dr.GetNullableDouble("OPENINGBALANCE"),
                    NBALANCE = dr.GetDouble("NBALANCE"),
                    CMAKER = dr.GetString("CLASTMODIFIEDBY"),
                    CIPADDRESS = dr.GetString("CIPADDRESS"),
                }).ToList();
                // The hit log sits inside the else branch, so it is written only when rows came
                // back.
                if (CurModUser.IsBranchLogin)
                {
                    var sCaseName = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, listCashBankRegister.GetType().FullName, listCashBankRegister.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, sCaseName);
                }
            }
            // Returns the bare list; with no rows, it is the empty list created above.
            return Server.Serialize(listCashBankRegister); 
        }
    }
}
