/*
 * Loads an LD-versus-demat comparison for the current user and turns a twelve-column CSV export
 * into modLDDematComparison records, returned as a zipped, serialized list. getLDDematDetails
 * first asks dalLDDematComparison for the comparison using the caller's parameters. It then reads
 * the CSV from a fixed name in the application's Downloads folder and parses it, but builds the
 * returned zip from a second parse done by getListFromFile. The user passed to the constructor is
 * used by every data-layer call and decides whether per-row branch hit logging happens. Both
 * parsing loops use the same column order, so a change to the file layout must be made in both.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataAccessLayer.Files;
using Model;
using Model.Files;
using Model.Helper;
using Model.Masters;
using Model.Settings;
using Model.Transactions;


namespace BusinessLogicLayer.Files
{ 
    public class bllLDDematComparison
    {
        /// <summary>
        /// Keeps the user for every data-layer instance created later and for the branch-login
        /// check made while parsing.
        /// </summary>
        public bllLDDematComparison(Model.User.modUsers oUSer)
        {
            CurrUser = oUSer;
        }
        private Model.User.modUsers CurrUser { get; set; }

        /// <summary>
        /// Returns the data layer's string result for the given parameters unchanged, without
        /// reading or parsing any file.
        /// </summary>
        public string getFile(modLDDematComparison param)
        {
            return new dalLDDematComparison(CurrUser).getLDDematComparisonDetails(param);
        }

        public modZipClass getLDDematDetails(modLDDematComparison param)
        {
            List<modLDDematComparison> val = new List<modLDDematComparison>();
            string path = new dalLDDematComparison(CurrUser).getLDDematComparisonDetails(param);
            // The path is built by plain string concatenation, so it is BaseDirectory followed
            // directly by Downloads\LdDematComparisonA.csv; the single-argument Path.Combine adds
            // nothing to it.
            string content = bllHelper.DownloadFile(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory + "Downloads" + "\\" + "LdDematComparisonA" + ".csv"));
            // Splitting on Environment.NewLine leaves a trailing empty entry when the file ends
            // with a newline, and the length check below skips such empty lines.
            string[] rec = content.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            if (rec == null || rec.Count() == 0)
                ExceptionFormating.SendMessage("Records not found.");
            for (int i = 0; i < rec.Length; ++i)
            {
                if (rec[i].Length > 0)
                {
                    // Fields are split on every comma with no handling of quotes, and indexes 0 to
                    // 11 are read, so each non-empty line needs at least twelve fields or indexing
                    // throws. Empty fields become null, and the others are parsed by Convert using
                    // the current culture.
                    string[] actRecord = rec[i].Split(',');
                    double? nullQty = null;
                    DateTime? nullDateTime = null;
                    modLDDematComparison oLdDematComparison = new modLDDematComparison();
                    // Columns 0 to 6 fill DEXECDATE through QUANTITY, and columns 7 to 11 fill the
                    // LD-prefixed fields DLDEXECDATE through LDQUANTITY. For example, a line whose
                    // seventh field is 100 and whose twelfth is empty gives QUANTITY 100 and
                    // LDQUANTITY null.
                    oLdDematComparison.DEXECDATE = (!string.IsNullOrEmpty(actRecord[0]) ? Convert.ToDateTime(actRecord[0]) : nullDateTime); 
                    oLdDematComparison.CSLIPNO = (!string.IsNullOrEmpty(actRecord[1]) ? actRecord[1] : null);  
                    oLdDematComparison.CISINCODE = (!string.IsNullOrEmpty(actRecord[2]) ? actRecord[2] : null);  
                    oLdDematComparison.CSCRIPTNAME = (!string.IsNullOrEmpty(actRecord[3]) ? actRecord[3] : null);  
                    oLdDematComparison.DPID = (!string.IsNullOrEmpty(actRecord[4]) ? actRecord[4] : null);  
                    oLdDematComparison.BOID = (!string.IsNullOrEmpty(actRecord[5]) ? actRecord[5] : null);  
                    oLdDematComparison.QUANTITY = (!string.IsNullOrEmpty(actRecord[6]) ? Convert.ToDouble(actRecord[6]) : nullQty); 
                    oLdDematComparison.DLDEXECDATE = (!string.IsNullOrEmpty(actRecord[7]) ? Convert.ToDateTime(actRecord[7]) : nullDateTime);
                    oLdDematComparison.CLDISINCODE = (!string.IsNullOrEmpty(actRecord[8]) ? actRecord[8] : null);
                    oLdDematComparison.LDDPID = (!string.IsNullOrEmpty(actRecord[9]) ? actRecord[9] : null); 
                    oLdDematComparison.LDBOID = (!string.IsNullOrEmpty(actRecord[10]) ? actRecord[10] : null);   
                    oLdDematComparison.LDQUANTITY = (!string.IsNullOrEmpty(actRecord[11]) ? Convert.ToDouble(actRecord[11]) : nullQty); 
                    val.Add(oLdDematComparison);
                }
            }
            if (val == null || val.Count == 0)
                ExceptionFormating.SendMessage("Records not found.");
            ListContainer params1 = new ListContainer();
            // The returned zip comes from getListFromFile, which resolves the file path through
            // bllBase.getDownloadPath and parses the file again, not from the list built above.
            params1.AddCollection(getListFromFile());
            return bllBase.ZipWithSerialization(params1);
        }

        private List<modLDDematComparison> getListFromFile()
        {
            List<modLDDematComparison> val = new List<modLDDematComparison>();
            // Resolves the same LdDematComparisonA.csv name through bllBase.getDownloadPath
            // instead of the BaseDirectory concatenation used in getLDDematDetails, and reads it
            // whole with File.ReadAllText.
            string folderPath = bllBase.getDownloadPath("LdDematComparisonA", "csv");
            string content = File.ReadAllText(folderPath);
            string[] rec = content.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            if (rec == null || rec.Count() == 0)
                ExceptionFormating.SendMessage("Records not found.");
            for (int i = 0; i < rec.Length; ++i)
            {
                if (rec[i].Length > 0)
                {
                    string[] actRecord = rec[i].Split(',');
                    double? nullQty = null; DateTime? nullDateTime = null;
                    modLDDematComparison oLdDematComparison = new modLDDematComparison();
                    oLdDematComparison.DEXECDATE = (!string.IsNullOrEmpty(actRecord[0]) ? Convert.ToDateTime(actRecord[0]) : nullDateTime);
                    oLdDematComparison.CSLIPNO = (!string.IsNullOrEmpty(actRecord[1]) ? actRecord[1] : null);
                    oLdDematComparison.CISINCODE = (!string.IsNullOrEmpty(actRecord[2]) ? actRecord[2] : null);
                    oLdDematComparison.CSCRIPTNAME = (!string.IsNullOrEmpty(actRecord[3]) ? actRecord[3] : null);
                    oLdDematComparison.DPID = (!string.IsNullOrEmpty(actRecord[4]) ? actRecord[4] : null);
                    oLdDematComparison.BOID = (!string.IsNullOrEmpty(actRecord[5]) ? actRecord[5] : null);
                    oLdDematComparison.QUANTITY = (!string.IsNullOrEmpty(actRecord[6]) ? Convert.ToDouble(actRecord[6]) : nullQty);
                    oLdDematComparison.DLDEXECDATE = (!string.IsNullOrEmpty(actRecord[7]) ? Convert.ToDateTime(actRecord[7]) : nullDateTime);
                    oLdDematComparison.CLDISINCODE = (!string.IsNullOrEmpty(actRecord[8]) ? actRecord[8] : null);
                    oLdDematComparison.LDDPID = (!string.IsNullOrEmpty(actRecord[9]) ? actRecord[9] : null);
                    oLdDematComparison.LDBOID = (!string.IsNullOrEmpty(actRecord[10]) ? actRecord[10] : null);
                    oLdDematComparison.LDQUANTITY = (!string.IsNullOrEmpty(actRecord[11]) ? Convert.ToDouble(actRecord[11]) : nullQty);
                    val.Add(oLdDematComparison);
                    // The hit log is written once per parsed row inside the loop, carrying the
                    // running count. For example, after the third non-empty line it logs
                    // getListFromFile, the list's type name and 3 on separate lines.
                    if (CurrUser.IsBranchLogin)
                    {
                        string lcstring = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, val.GetType().FullName, val.Count);
                        bllHelper.WriteBranchHitLog(CurrUser.LoginName, lcstring);
                    }
                }
            }
            if (val == null || val.Count == 0)
                ExceptionFormating.SendMessage("Records not found.");
            return val;
        }
    }
}
