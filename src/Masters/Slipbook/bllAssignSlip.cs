/*
 * Loads and saves slip-book assignments for client and POA accounts by calling dalAssignSlip and
 * turning its DataTables into modAssignSlip lists, which are returned zipped or serialized.
 * getClientSlipDetails checks the account's freeze and status flags and then passes the first
 * result table to FillAllSlipbookRecords. That method fetches four usage totals for the client and
 * stamps them on every row. getBookDetails and getBooknoHelp look up a single book or a list of
 * books for a slip-book tag, and SaveAssignSlipBook passes a record to the data layer. For branch
 * logins, each lookup writes a hit-log entry with the method name, list type and row count.
 */
namespace BusinessLogicLayer.Masters.Slipbook
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using DataAccessLayer.Masters.Slipbook;
    using Model.Masters.Slipbook;
    using Model.Settings;
    using Model.User;
    using Model;
    using System.Reflection;

    /// <summary>
    /// To save, update, delete and load data(s) for Assign slip
    /// </summary>
    public class bllAssignSlip
    {
        /// <summary>
        /// Usage totals that FillAllSlipbookRecords fills and copies onto every row; they live on
        /// the instance, so a total whose query returns no rows keeps its earlier value, or 0 on a
        /// new instance.
        /// </summary>
        int PayIn;
        int PayOut;
        int InterDepository;
        int InterSettlement;
        /// <summary>
        /// To get or set 'Logged in Users' information
        /// </summary>
        public modUsers CurModUser { get; set; }

        /// <summary>
        /// class defualt Constructor
        /// </summary>
        /// <param name="curModUser">To pass logged in users' <see cref="modUsers" /> information</param>
        public bllAssignSlip(modUsers curModUser)
        {
            // Every method builds its data-layer object from this user and reads IsBranchLogin and
            // LoginName from it for the hit log.
            CurModUser = curModUser;
        }

        /// <summary>
        /// To get Validation details for Client/DP
        /// </summary>
        /// <param name="BOID">To pass Client's/DP's unique Code</param>
        /// <param name="Type">To pass account type , whether Client or DP</param>
        /// <param name="vAccountStatus"> To get Validation details for Client/DP</param>
        /// <returns><see cref="modZipClass" />  in zip format</returns>
        public modZipClass getClientSlipDetails(string BOID, string Type, out string vAccountStatus)
        {
            dalAssignSlip obj = new dalAssignSlip(CurModUser);
            // Starts empty, so callers get an empty status when no flag matches or when Type is
            // not "Client".
            vAccountStatus = String.Empty;
            DataTable dtClient = obj.CheckfreezeAccount(BOID);
            // Only the exact string "Client" is validated; any other Type skips these checks and
            // is queried as a POA below.
            if (Type == "Client")
            {
                if (dtClient.Rows.Count == 0)
                    ExceptionFormating.SendException("No Record Found");
                else
                {
                    // The three checks run in order and each one overwrites the message, so the
                    // last match wins; an account with both cfreezeaccount and CBACKOFFICEFREEZE
                    // set to "Y" reports the back-office reason.
                    if (dtClient.Rows[0]["cfreezeaccount"].ToString() == "Y")
                    {
                        vAccountStatus = "This account is freezed for Dr/Cr";
                    }
                    // An account counts as active only when cStatus begins with "01"; for example,
                    // "02" or an empty value gives the not-active message.
                    if (!dtClient.Rows[0]["cStatus"].ToString().StartsWith("01"))
                    {
                        vAccountStatus = "This account is not Active";
                    }
                    if (dtClient.Rows[0]["CBACKOFFICEFREEZE"].ToString() == "Y")
                    {
                        vAccountStatus = "This account is freezed for " + Convert.ToString(dtClient.Rows[0]["CBACKOFFICEFREEZEREASON"]);
                    }
                }
            }
            // The POA flag is true for every Type except "Client", matching the validation branch
            // above.
            DataSet ds = obj.getClientSlipDetails(BOID, (Type == "Client" ? false : true));
            ListContainer list = new ListContainer();
            // Only the first table is used; when it has no rows, the container is zipped with
            // nothing added.
            if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                list.Add(FillAllSlipbookRecords(ds.Tables[0], (Type == "Client" ? false : true)));
            }

            return list.ZipWithSerialization();
        }
        /// <summary>
        /// To fill records in collection
        /// </summary>
        /// <param name="vDataTable">To pass records of type <see cref="DataTable" /></param>
        /// <param name="isPOA">To pass is POA Flag</param>
        /// <returns><see cref="List" /> of type <see cref="modAssignSlip" /> </returns>
        public List<modAssignSlip> FillAllSlipbookRecords(DataTable vDataTable, bool isPOA)
        {
            dalAssignSlip cls = new dalAssignSlip(CurModUser);
            // The totals are fetched once for the first row's BOID and then applied to every row
            // in the table.
            string vClientBOID = vDataTable.Rows[0]["CCLIENTBOID"].ToString();
            DataTable ds = cls.getPayInTotal(vClientBOID);
            if (ds != null && ds.Rows.Count > 0)
            {
                // Each total is taken from column 0 of the first row of its own query result.
                PayIn = Convert.ToInt32(ds.Rows[0][0]);
            }
            DataTable PayOutDs = cls.PayOutTotal(vClientBOID);
            if (PayOutDs != null && PayOutDs.Rows.Count > 0)
            {
                PayOut = Convert.ToInt32(PayOutDs.Rows[0][0]);
            }
            DataTable dInterdepository = cls.InterdepositoryTotal(vClientBOID);
            if (dInterdepository != null && dInterdepository.Rows.Count > 0)
            {
                InterDepository = Convert.ToInt32(dInterdepository.Rows[0][0]);
            }
            DataTable dInterSett = cls.InterSettlementTotal(vClientBOID);
            if (dInterSett != null && dInterSett.Rows.Count > 0)
            {
                InterSettlement = Convert.ToInt32(dInterSett.Rows[0][0]);
            }
            List<modAssignSlip> _objAssignSlip = null;
            // When the table has no rows, the method returns null.
            if (vDataTable.Rows.Count == 0)
                return null;

            // Each row becomes one record. NUSEDSLIP is the sum of the four totals: PayIn 3,
            // PayOut 2, InterDepository 1 and InterSettlement 0 give 6. A 10-character slip number
            // is left-padded with two spaces to width 12, and other lengths are kept as they are.
            // Start and end book numbers both come from nbooknumber. The name comes from CPOANAME
            // for POA and from cclientname otherwise. The courier name is a single space when the
            // column is absent.
            _objAssignSlip = vDataTable.Rows.Cast<DataRow>().Select(delegate(DataRow dr)
            {
                return new modAssignSlip
                {
                    NPAYIN = PayIn,
                    NPAYOUT = PayOut,
                    NINTERDEPOSITORY = InterDepository,
                    NINTERSETTLEMENT = InterSettlement,
                    NUSEDSLIP = PayIn + PayOut + InterDepository + InterSettlement,
                    COPERATOR = dr.GetString("coperator"),
                    CCLIENTBOID = dr.GetString("cclientboid"),
                    CCLIENTNAME = isPOA ? dr.GetString("CPOANAME") : dr.GetString("cclientname"),
                    NNOOFSLIPSPERBOOK = dr.GetInt32("ntotalcheques"),
                    NSTARTSLIPNO = dr.GetInt64("nstartchequeno"),
                    NENDSLIPNO = dr.GetInt64("NENDSLIPNO"),
                    CSTATUS = dr.GetString("CSTATUS"),
                    CSTARTSLIPNO = (dr.GetString("cstartchequeno").Length == 10 ? dr.GetString("cstartchequeno").PadLeft(12) : dr.GetString("cstartchequeno")),
                    CENDSLIPNO = (dr.GetString("cendchequeno").Length == 10 ? dr.GetString("cendchequeno").PadLeft(12) : dr.GetString("cendchequeno")),
                    CDISFORMAT = dr.GetString("Cdisformat"),
                    NSTARTBOOKNO = dr.GetInt64("nbooknumber"),
                    NENDBOOKNO = dr.GetInt64("nbooknumber"),
                    CSLIPBOOKTAG = dr.GetString("cslipbooktag"),
                    DINWARDDATE = dr.GetNullableDateTime("dissuedon"),
                    CSLIPBOOKCODE = dr.GetString("CSLIPBOOKCODE"),
                    DDISPATCHDATE = dr.GetNullableDateTime("Ddespatchdate"),
                    CREFERENCE = dr.GetString("CREFERENCE"),
                    CMODE = dr.GetInt32("NDESPATCHCODE"),
                    Iccouriername = vDataTable.Columns.Contains("CCOURIERNAME") ? dr.GetString("CCOURIERNAME") : " "
                };
            }).ToList().OrderBy(p => p.DINWARDDATE).ThenBy(x => x.NSTARTBOOKNO).ToList();
            #region " Branch Hit Log "
            if (CurModUser.IsBranchLogin)
            {
                // The log text is the method name, the list's type name and the row count,
                // separated by newlines.
                string strText = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _objAssignSlip.GetType().FullName, _objAssignSlip.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strText);
            }
            #endregion

            // An empty list is returned as null rather than as an empty list.
            return (_objAssignSlip.Count > 0 ? _objAssignSlip : null);
        }

        /// <summary>
        /// To get details of unissued Slilpbooks
        /// </summary>
        /// <param name="vBookno">To pass Slipbook's No.</param>
        /// <param name="vSlipBookTag">To pass Slipbook's Unique Tag</param>
        /// <param name="DisFormat">To pass Slipbook's Display format</param>
        /// <returns><see cref="modZipClass" /> in zip format</returns>
        public modZipClass getBookDetails(long vBookno, string vSlipBookTag, string DisFormat)
        {
            List<modAssignSlip> _objlist = null;
            DataTable dt = new DataTable();
            dalAssignSlip objdal = new dalAssignSlip(CurModUser);
            // The book is looked up by number, tag and display format together.
            dt = objdal.getBookDetails(vBookno, vSlipBookTag, DisFormat);
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendException("No Record found for the Book No.");
            // Only the first row is checked: "Y" in calloted means the book is already issued and
            // "D" means it is destroyed, and either one sends an exception.
            if (dt.Rows[0]["calloted"].ToString() == "Y")
                ExceptionFormating.SendException("This Book is Already Issued");
            else if (dt.Rows[0]["calloted"].ToString() == "D")
                ExceptionFormating.SendException("This Book is Already Destroyed");
            // Only the slip range, slip count, display format and book number are mapped; the
            // start and end book numbers are both the same book.
            _objlist = dt.Rows.Cast<DataRow>().Select(delegate(DataRow dr)
            {
                return new modAssignSlip
                {
                    NSTARTSLIPNO = dr.GetInt64("nstartslipno"),
                    NENDSLIPNO = dr.GetInt64("nendslipno"),
                    CSTARTSLIPNO = dr.GetString("cstartslipno"),
                    CENDSLIPNO = dr.GetString("cendslipno"),
                    NNOOFSLIPSPERBOOK = dr.GetInt32("noofslips"),
                    NSTARTBOOKNO = dr.GetInt64("nbooknumber"),
                    CDISFORMAT = dr.GetString("Cdisformat"),
                    NENDBOOKNO = dr.GetInt64("nbooknumber")
                };
            }).ToList();
            #region " Branch Hit Log "
            if (CurModUser.IsBranchLogin)
            {
                string strText = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _objlist.GetType().FullName, _objlist.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strText);
            }
            #endregion

            // Only the first record is serialized, not the whole list.
            return Serialization.Server.Serialize(_objlist.ElementAt(0));
        }

        /// <summary>
        /// Save Assigned Slipbook to Client/POA
        /// </summary>
        /// <param name="vmodAssignSlip">To pass <see cref="modAssignSlip" /> object which contain Assigned Slipbook details</param>
        /// <returns>Unique Code of type <see cref="string"/>, if saved else return "Error Occurred !!"</returns>
        public string SaveAssignSlipBook(modAssignSlip vmodAssignSlip)
        {
            string strMessage = string.Empty;
            dalAssignSlip objdalAssignSlip = new dalAssignSlip(CurModUser);
            // The data layer's reply is either an error message or a result whose first two
            // characters are not part of the returned code.
            strMessage = objdalAssignSlip.SaveAssignSlipBook(vmodAssignSlip);
            // When HasError detects an error in the reply, it is passed to SendException instead
            // of being returned.
            if (ExceptionFormating.HasError(strMessage))
                ExceptionFormating.SendException(strMessage);
            // The first two characters are dropped; for example, a seven-character reply returns
            // its last five characters.
            return strMessage.Substring(2);
        }

        /// <summary>
        /// To get Regular Slipbook's Details
        /// </summary>
        /// <param name="SlipbookTag">To pass unique slipbook tag</param>
        /// <param name="vDisFormat">To pass Slipbook's Display format</param>
        /// <returns><see cref="modZipClass" /> in zip format</returns>
        public modZipClass getBooknoHelp(string SlipbookTag, string vDisFormat)
        {
            List<modAssignSlip> _objlist = null; 

            dalAssignSlip _objdalzip = new dalAssignSlip(CurModUser);
            // The check below handles both a null table and an empty table.
            DataTable dt = _objdalzip.getBooknoHelp(SlipbookTag, vDisFormat);
            if (dt == null || dt.Rows.Count == 0)
                ExceptionFormating.SendException("Records not found.");


            // Slip numbers are read as strings from the Nstartslipno and Nendslipno columns into
            // the string slip fields; the numeric slip fields and the end book number stay unset.
            _objlist = dt.Rows.Cast<DataRow>().Select(delegate(DataRow dr)
            {
                return new modAssignSlip
                {
                    NSTARTBOOKNO = dr.GetInt64("Nbooknumber"),
                    CSTARTSLIPNO = dr.GetString("Nstartslipno"),
                    CENDSLIPNO = dr.GetString("Nendslipno")
                };
            }).ToList();
            #region " Branch Hit Log "
            if (CurModUser.IsBranchLogin)
            {
                string strText = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _objlist.GetType().FullName, _objlist.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strText);
            }
            #endregion

            // Unlike getBookDetails, this method serializes the whole list.
            return Serialization.Server.Serialize(_objlist);
        }
    }
}
