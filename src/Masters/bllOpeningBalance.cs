/*
 * Serves the branch-wise opening balances of accounts, either read from the database or parsed
 * from a colon-separated file in the user's output folder. `getOpeningBalanceDetails` maps the
 * data-layer table into `modBranchwiseOpeningBalance` items and serializes them. `saveOpeningbal`
 * always runs the data-layer save first. After that it returns either the save message or, for
 * option "I" with a non-"New" format, the records that `getListFromFile` reads back. Both read
 * paths write a three-line trace (method name, list type, count) to the branch hit log, but only
 * for branch logins.
 */
using Model;
using System;
using System.Text;
using System.Data;
using Model.User;
using Model.Masters;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using Model.Settings;
using DataAccessLayer;

namespace BusinessLogicLayer.Masters
{
    public class bllOpeningBalance
    {
        public bllOpeningBalance(modUsers oUSer)
        {
            CurrUSer = oUSer;
        }
        private modUsers CurrUSer { get; set; }

        public modZipClass getOpeningBalanceDetails(modBranchwiseOpeningBalance modParam)
        {
            dalOpeningBalance objOpenDetails = new dalOpeningBalance(CurrUSer);
            DataTable dt = objOpenDetails.getOpeningBalanceDetails(modParam);
            // A missing or empty table reports "Branch Code not Found." through `SendMessage`
            // before any row is mapped.
            if (dt == null || dt.Rows.Count == 0) ExceptionFormating.SendMessage("Branch Code not Found.");
            // An empty or missing debit/credit column value is shown as "Debit", so each mapped
            // row carries a side.
            List<modBranchwiseOpeningBalance> listOpeningBal = dt.Rows.Cast<DataRow>().Select
                      (dr => new modBranchwiseOpeningBalance
                      {
                          CACCOUNTCODE = dr.GetString("caccountcode"),
                          CACCOUNTNAME = dr.GetString("caccountname"),
                          NOPENING = dr.GetNullableDouble("nopening", 2),
                          CDEBITCREDIT = string.IsNullOrEmpty(dr.GetString("cDebitcredit")) ? "Debit" : dr.GetString("cDebitcredit"),
                          CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                          NSERVICETAX = dr.GetNullableDouble("NSERVICETAX", 2)
                      }
                          ).ToList();
            if (CurrUSer.IsBranchLogin)
            {
                // Format indexes put `Environment.NewLine` (argument 0) between the method name,
                // the list's type name and the row count. For three rows this gives three lines
                // ending in "3".
                string traceLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, listOpeningBal.GetType().FullName, listOpeningBal.Count);
                bllHelper.WriteBranchHitLog(CurrUSer.LoginName, traceLog);
            }
            return Serialization.Server.Serialize(listOpeningBal);
        }

        /// <summary>
        /// The save call always runs before the branch on `COPTION`, so the file read for the
        /// import path happens only after the data layer has returned its message.
        /// </summary>
        public modZipClass saveOpeningbal(modBranchwiseOpeningBalance modParam, List<modBranchwiseOpeningBalance> mlist)
        {
            ListContainer listContainer = new ListContainer();
            var msg = new dalOpeningBalance(CurrUSer).saveOpeningDetails(modParam, mlist);
            if (modParam.COPTION == "I")
            {
                // For import ("I") with format "New", the caller receives the save message. Any
                // other format gets the parsed file rows instead of that message.
                if (modParam.CFORMAT == "New") { listContainer.Add(msg); }
                else listContainer.AddCollection(getListFromFile());
            }
            else
                listContainer.Add(msg);
            return bllBase.ZipWithSerialization(listContainer);
        }
        private List<modBranchwiseOpeningBalance> getListFromFile()
        {
            List<modBranchwiseOpeningBalance> lstOpen = new List<modBranchwiseOpeningBalance>();
            string PathName1 = Path.Combine(CurrUSer.COUTPUTFOLDERPATH, "OpeningBalance.csv");
            string fileBytes = bllHelper.DownloadFile(PathName1);
            // Lines are split on `Environment.NewLine` only, so a file whose line ends differ
            // stays as one long line.
            string[] fileLines = fileBytes.Split(new string[] { Environment.NewLine }, StringSplitOptions.None); ;
            if (fileLines == null || fileLines.Count() == 0) ExceptionFormating.SendMessage("Records not found.");

            for (int Lines = 0; Lines < fileLines.Length; Lines++)
            {
                if (fileLines[Lines].Length > 0)
                {
                    // Example: "A01:Cash:150.5::BR1:" gives code A01, name Cash, opening 150.5,
                    // side "Debit" (the empty fourth field), branch BR1 and a null service tax.
                    string[] eachDateField = fileLines[Lines].Split(':');
                    double? amt = null;
                    var modParam = new modBranchwiseOpeningBalance
                    {
                        CACCOUNTCODE = !string.IsNullOrEmpty(eachDateField[0]) ? eachDateField[0] : string.Empty,
                        CACCOUNTNAME = !string.IsNullOrEmpty(eachDateField[1]) ? eachDateField[1] : string.Empty,
                        NOPENING = !string.IsNullOrEmpty(eachDateField[2]) ? Convert.ToDouble(eachDateField[2]) : amt,
                        CDEBITCREDIT = !string.IsNullOrEmpty(eachDateField[3]) ? eachDateField[3] : "Debit",
                        CBRANCHCODE = !string.IsNullOrEmpty(eachDateField[4]) ? eachDateField[4] : null,
                        NSERVICETAX = !string.IsNullOrEmpty(eachDateField[5]) ? Convert.ToDouble(eachDateField[5]) : amt
                    };
                    lstOpen.Add(modParam);
                }
            }
            // Reached only after every line is parsed. A file of only empty lines yields no items
            // and reports "Records not found.".
            if (lstOpen == null || lstOpen.Count() == 0) ExceptionFormating.SendMessage("Records not found.");
            if (CurrUSer.IsBranchLogin)
            {
                string traceLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstOpen.GetType().FullName, lstOpen.Count);
                bllHelper.WriteBranchHitLog(CurrUSer.LoginName, traceLog);
            }
            return lstOpen;
        }

    }
}
