/*
 * Helpers for client instruction screens. clientCode and finalInstandTotalqty split delimited
 * strings, and activeCheck builds account-status and dormancy warnings from a "code-text" string.
 * checkFinancialBalance labels a balance as debit or credit, and getHoldingDetail loads the
 * holdings for a BO id from dalClientInstruction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataAccessLayer;
using DataAccessLayer.Masters;
using Model.Masters;
using Model.Settings;
using Model.Transactions;
using Model.User;
using Serialization;
using DataAccessLayer.Transactions;


namespace BusinessLogicLayer.Transactions
{
    public sealed class bllInstruction
    {
        public modUsers CurModUser { get; set; }
        public bllInstruction(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }



        // For getting clientcode 
        public string[] clientCode(string str)
        {
            string[] MyArr = null;
            char[] del = { '-' };
            // Splits on every '-', so "02-Frozen" gives {"02","Frozen"}, and text that itself
            // holds a '-' is cut into more parts.
            MyArr = str.Split(del);
            return MyArr;
        }


        //For checking status of client as well as DORMANT
        public string activeCheck(string str, string dormant)
        {
            string[] msg = new string[2];
            string dmg = string.Empty, amg = string.Empty;

            msg = clientCode(str);
            // The condition reduces to msg[0] == "05". For that code only the closed message is
            // sent, and no other text is built.
            if (msg[0] != "01" && msg[0] == "05")
            {
                Model.ExceptionFormating.SendMessage("This Account is Closed.");
            }
            else
            {
                if (dormant == "Y")
                    dmg = "This is Dormant Account.";

                if (dormant == "E")
                    dmg = "This is the first Transaction for this Account.";

                // Any code other than "01" reads msg[1], so str must contain a '-' for such codes
                // or the index throws.
                if (msg[0] != "01")
                    amg = "This Account Status is " + msg[1];
            }

            // With str "02-Frozen" and dormant "Y", the result is "This Account Status is Frozen\n
            // This is Dormant Account.". With "01-x" and "E", it is only the first-transaction
            // text.
            return string.IsNullOrWhiteSpace(amg) ? dmg : (amg + "\n " + dmg);
        }


        //To check Financial Balance in Dr or Cr
        public string checkFinancialBalance(double amt)
        {
            string result = string.Empty;
            // A positive amount gives "Dr" and zero gives an empty string. A negative amount gives
            // "Cr", and so does NaN, since both comparisons are false for it.
            if (amt > 0)
                result = "Dr";

            else if (amt == 0)
                result = "";

            else
                result = "Cr";

            return result;
        }


        //For getting Final Instructions details and getting total quantity 
        public string[] finalInstandTotalqty(string str)
        {
            string[] MyArr = null;
            char[] del = { '~' };
            // Splits on '~' with no trimming, and empty segments stay in the array.
            MyArr = str.Split(del);
            return MyArr;
        }

        public List<Model.Transactions.modHoldingDetail> getHoldingDetail(string boid)
        {
            List<modHoldingDetail> lstHoldingDetail = new List<modHoldingDetail>();
            dalClientInstruction obj = new dalClientInstruction(CurModUser);
            DataTable objTable = obj.getHoldingDetail(boid);

            // Reads Rows directly, so the DAL must return a table. With no rows, an empty list is
            // returned and nothing is logged.
            if (objTable.Rows.Count > 0)
            {
                lstHoldingDetail = objTable.Rows.Cast<DataRow>().Select(dr =>
                    new Model.Transactions.modHoldingDetail
                    {
                        ISINCODE = dr.GetString("isincode"),
                        SRCIPNAME = dr.GetString("srcipname"),
                        HOLDING = dr.GetDouble("holding"),
                        CLOSINGRATE = dr.GetDouble("closingrate"),
                        VALUE = dr.GetDouble("value"),
                        HOLDINGDATE = dr.GetNullableDateTime("Dholdingdate")
                    }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    var msg0 = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, lstHoldingDetail.GetType().FullName, lstHoldingDetail.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, msg0);
                }
            }

            return lstHoldingDetail;
        }

    }
}
