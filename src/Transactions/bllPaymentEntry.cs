/*
 * Serves the cash/bank payment, receipt and journal voucher screens. Each read method builds a
 * dalPaymentEntry for the current user, gets a DataTable and maps its rows into model objects.
 * When the user logs in from a branch, it writes a hit-log entry. Results go back as plain lists,
 * as a packed ListContainer from bllBase.ZipWithSerialization, or through
 * Serialization.Server.Serialize. Editing a payment relies on call order: getAllPaymentDetailEdit
 * loads the header through getPaymentDetail first, then uses the header's contra-entry flag to
 * load the lines. The save methods pass the model to the data layer and check the returned message
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model.Transactions;
using DataAccessLayer.Transactions;
using Model.Settings;
using System.Data;
using System.Reflection;
using Serialization;
using Model.User;
using Model;

namespace BusinessLogicLayer.Transactions
{
    public class bllPaymentEntry
    {
        #region Property
        /// <summary>
        /// Holds the user passed to the constructor. Every method here gives it to each new
        /// dalPaymentEntry and reads IsBranchLogin, LoginName and UserBranchList from it.
        /// </summary>
        private modUsers mCurModUser;
        public modUsers CurModUser
        {
            get { return this.mCurModUser; }
            set { this.mCurModUser = value; }
        }
        /// <summary>
        /// Stays null until getGeneralAccount finds rows. Only that method assigns it, and each
        /// such call replaces it with a fresh list.
        /// </summary>
        private List<modGeneralAcct> mmodGeneralAcct = null;
        #endregion
        #region Constructor
        /// <summary>
        /// The user is required: all data access and branch logging go through CurModUser, so a
        /// null user fails on first use.
        /// </summary>
        public bllPaymentEntry(modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion
        #region Function

        #region GetCBSeries, GetBranchDetail, GetCashBankDetail, GetAllPaymentEntryDetail
        /// <summary>
        /// Packs three lists into one container in a fixed order: series, branches, cash/bank
        /// accounts. getBranchDetail and getCashBankDetail return null when their tables are empty,
        /// so those slots can hold null.
        /// </summary>
        public modZipClass getAllPaymentEntryDetail(string vEntryType)
        {
            return (bllBase.ZipWithSerialization(new ListContainer() {
                getCBSeries(vEntryType) ,
                getBranchDetail(),
                getCashBankDetail()
            }));
        }
        /// <summary>
        /// Maps the voucher series rows for the given entry type. A branch login sees only the
        /// head-office series plus the series of its own branches; other users get every row.
        /// </summary>
        public List<modPaymentVoucherSeries> getCBSeries(string vEntryType)
        {
            List<modPaymentVoucherSeries> lstResult = new List<modPaymentVoucherSeries>();
            dalPaymentEntry otasentupdat = new dalPaymentEntry(CurModUser);
            List<modPaymentVoucherSeries> lstRes = new List<modPaymentVoucherSeries>();
            DataTable dtCB = otasentupdat.getCBSeries(vEntryType);
            // An empty table only triggers SendMessage here; mapping still runs and, if control
            // continues, yields an empty list.
            if (dtCB.Rows.Count == 0)
                ExceptionFormating.SendMessage("No CBSeries found for this Financial Year");
            try
            {
                // Any exception from mapping or filtering is caught below and passed to
                // SendMessage. In that case lstRes may still be empty when it is returned.
                lstResult = dtCB.Rows.Cast<DataRow>().Select(dr => new modPaymentVoucherSeries()
                    {
                        NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                        CSERIESCODE = dr.GetString("CSERIESCODE"),
                        CSERIESDESCRIPTION = dr.GetString("CSERIESDESCRIPTION"),
                        CSERIESTAG = dr.GetString("CSERIESTAG"),
                        CSERIESMONTH = dr.GetString("CSERIESMONTH"),
                        CSERIESTYPE = dr.GetString("CSERIESTYPE"),
                        DSERIESDATE = dr.GetNullableDateTime("DSERIESDATE"),
                        NLASTSERIESNO = dr.GetInt32("NLASTSERIESNO"),
                        CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                        NCORRELATE = dr.GetInt32("NCORRELATE"),
                        CBANKCODE = dr.GetString("CBANKCODE"),
                        CLDVERIFY = dr.GetString("CLDVERIFY"),
                        CFINANCIALYEAR = dr.GetString("CFINANCIALYEAR"),
                    }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    // The log text is the method name, the list's full type name and the row
                    // count, one per line, for example "getCBSeries", then the generic List type
                    // name, then "4".
                    string retValue = string.Format("{1}{0}{2}{0}{3}",
                        Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstResult.GetType().FullName, lstResult.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, retValue);
                }

                // Builds the branch result in order: rows tagged "H.O." come first, then the rows
                // for each entry of UserBranchList in that list's order.
                if (CurModUser.IsBranchLogin)
                {
                    
                    if (lstResult.Any(x => x.CBRANCHCODE == "H.O."))
                        lstRes.AddRange(lstResult.Where(x => x.CBRANCHCODE == "H.O.").ToList());
                    // A branch code that appears twice in UserBranchList, or "H.O." listed there
                    // as well, adds the same series rows twice.
                    foreach (var item in CurModUser.UserBranchList)
                    {
                        if (lstResult.Any(x => x.CBRANCHCODE == item))
                            lstRes.AddRange(lstResult.Where(x => x.CBRANCHCODE == item).ToList());
                    }
                   
                }
                else
                    lstRes = lstResult;

            }
            catch (Exception ex)
            {
                ExceptionFormating.SendMessage(ex.Message);
            }

            // For non-branch users this is the same list object that was mapped above. For branch
            // users it is the filtered copy.
            return lstRes;
        }
        /// <summary>
        /// Returns the firm's branches, or null rather than an empty list when no rows come back.
        /// </summary>
        public List<modPaymentBranchDetail> getBranchDetail()
        {
            List<modPaymentBranchDetail> lstResult = new List<modPaymentBranchDetail>();
            dalPaymentEntry otasentupdat = new dalPaymentEntry(CurModUser);
            DataTable dt = otasentupdat.getBranchDetail();
            if (dt.Rows.Count == 0)
                return null;

            lstResult = dt.Rows.Cast<DataRow>().Select(dr => new modPaymentBranchDetail()
                {
                    NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                    CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                    CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                }).ToList();


            if (CurModUser.IsBranchLogin)
            {
                string retValue = string.Format("{1}{0}{2}{0}{3}",
               Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstResult.GetType().FullName, lstResult.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, retValue);
            }
            return lstResult;
        }
        /// <summary>
        /// Returns the cash and bank ledger accounts, or null when the table is empty.
        /// getAllPaymentEntryDetail passes that null straight into its container.
        /// </summary>
        public List<modPaymentGeneralAccounts> getCashBankDetail()
        {
            List<modPaymentGeneralAccounts> lstResult = new List<modPaymentGeneralAccounts>();
            dalPaymentEntry otasentupdat = new dalPaymentEntry(CurModUser);
            DataTable dt = otasentupdat.getCashBankDetail();
            if (dt.Rows.Count == 0)
                return null;

            lstResult = dt.Rows.Cast<DataRow>().Select(dr => new modPaymentGeneralAccounts()
            {
                NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                CGROUPCODE = dr.GetString("CGROUPCODE"),
                CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                CDPACCOUNT = dr.GetString("CDPACCOUNT"),
            }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                string retValue = string.Format("{1}{0}{2}{0}{3}",
               Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstResult.GetType().FullName, lstResult.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, retValue);
            }
            return lstResult;
        }
        #endregion

        #region PaymentDetail

        /// <summary>
        /// Finds one payment voucher and checks it against the mode in CMUACT. In insert mode
        /// ("I"), an existing voucher is reported through SendException. In update mode ("U"), the
        /// stored header is mapped. In insert mode, or for any other mode, the list stays empty and
        /// the result is null.
        /// </summary>
        public modPaymentEntry getPaymentDetail(modPaymentEntry vmodPaymentEntry)
        {
            List<modPaymentEntry> lstDetail = new List<modPaymentEntry>();
            dalPaymentEntry otasentupdat = new dalPaymentEntry(CurModUser);
            DataTable dtindeal = otasentupdat.getPaymentDetail(vmodPaymentEntry);
            if (vmodPaymentEntry.CMUACT == "I" && dtindeal.Rows.Count > 0)
                ExceptionFormating.SendException("Voucher Details already Exist");

            if (vmodPaymentEntry.CMUACT == "U")
            {
                if (dtindeal.Rows.Count == 0)
                    ExceptionFormating.SendMessage("No Details found");

                // The date, account, amount, cheque, contra flag and voucher number come from the
                // row. NLASTSERIESNO, CENTRYTYPE, CSERIESCODE and CMUACT are copied from the
                // request, because the query result does not supply them.
                lstDetail = dtindeal.Rows.Cast<DataRow>().Select(dr => new modPaymentEntry()
                {
                    DVOUCHERDATE = dr.GetDateTime("DCASHBANKDATE"),
                    CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                    CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                    NAMOUNT = dr.GetDouble("NVOUCHERAMOUNT"),
                    CCHEQUENUMBER = dr.GetString("CCHEQUENUMBER"),
                    CDEBITCREDIT = dr.GetString("CDEBITCREDIT"),
                    CCONTRAENTRY = dr.GetString("CCONTRAENTRY"),
                    CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                    CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                    NLASTSERIESNO = vmodPaymentEntry.NLASTSERIESNO,
                    CDOCUMENT = dr.GetString("CVOUCHERNUMBER"),
                    CENTRYTYPE = vmodPaymentEntry.CENTRYTYPE,
                    CSERIESCODE = vmodPaymentEntry.CSERIESCODE,
                    CMUACT = vmodPaymentEntry.CMUACT
                }).ToList();

                if (CurModUser.IsBranchLogin)
                {
                    string retValue = string.Format("{1}{0}{2}{0}{3}",
                    Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstDetail.GetType().FullName, lstDetail.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, retValue);
                }
            }
            // Returns the first mapped row, or null when nothing was mapped.
            return lstDetail.ElementAtOrDefault(0);
        }

        /// <summary>
        /// Loads the line items of one payment voucher. Debit and credit amounts are read as Double
        /// into the detail model.
        /// </summary>
        public List<modPaymentDetaill> getPaymentEntryDetail(modPaymentEntry vmodPaymentEntry)
        {
            List<modPaymentDetaill> lstResult = new List<modPaymentDetaill>();
            dalPaymentEntry otasentupdat = new dalPaymentEntry(CurModUser);
            DataTable dt = otasentupdat.getPaymentEntryDetail(vmodPaymentEntry);
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("No Details found");

            // Database names differ from model names here: CCHEQUE comes from CRECEIPTCHEQUENO,
            // CACCOUNT from CBANKACCOUNTNUMBER, and CNARRATION from CENTRYDESCRIPTION.
            lstResult = dt.Rows.Cast<DataRow>().Select(dr => new modPaymentDetaill()
            {
                CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                NDEBITAMOUNT = dr.GetDouble("NDEBITAMOUNT"),
                NCREDITAMOUNT = dr.GetDouble("NCREDITAMOUNT"),
                CDEBITCREDIT = dr.GetString("CDEBITCREDIT"),
                CBANKCODE = dr.GetString("CBANKCODE"),
                CCHEQUE = dr.GetString("CRECEIPTCHEQUENO"),
                CACCOUNT = dr.GetString("CBANKACCOUNTNUMBER"),
                CNARRATION = dr.GetString("CENTRYDESCRIPTION")
            }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                string retValue = string.Format("{1}{0}{2}{0}{3}",
                Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstResult.GetType().FullName, lstResult.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, retValue);
            }

            return lstResult;
        }

        /// <summary>
        /// Loads a voucher for editing. In update mode the container holds the header at position 0
        /// and its line list at position 1. In any other mode the packed container is empty.
        /// </summary>
        public modZipClass getAllPaymentDetailEdit(modPaymentEntry vmodPaymentEntry)
        {
            ListContainer lstStatus = new ListContainer();

            // Runs before the mode check so that insert mode still applies getPaymentDetail's
            // duplicate-voucher check.
            modPaymentEntry ojDS = getPaymentDetail(vmodPaymentEntry);

            if (vmodPaymentEntry.CMUACT == "U")
            {
                lstStatus.Add(ojDS);
                // Copies the stored header's contra-entry flag onto the request object before the
                // line query. The detail lookup therefore receives the voucher's own flag rather
                // than whatever the caller sent. This also mutates the caller's object.
                vmodPaymentEntry.CCONTRAENTRY = ojDS.CCONTRAENTRY;
                lstStatus.Add(getPaymentEntryDetail(vmodPaymentEntry));
            }
            return (bllBase.ZipWithSerialization(lstStatus));
        }
        #endregion

        #region Ledger Detail
        /// <summary>
        /// Returns only the balance from the first row, wrapped in a serialized modPaymentLedger.
        /// When no rows come back, it returns null.
        /// </summary>
        public modZipClass getLedgerDetail(string vAccountCode)
        {
            List<modPaymentLedger> lstDetail = new List<modPaymentLedger>();
            dalPaymentEntry otasentupdat = new dalPaymentEntry(CurModUser);
            DataTable dtCB = otasentupdat.getLedgerDetail(vAccountCode);
            if (dtCB.Rows.Count == 0)
                return null;

            lstDetail = dtCB.Rows.Cast<DataRow>().Select(dr => new modPaymentLedger()
            {
                NCASHBANKBALANCEAMOUNT = dr.GetDouble("NCASHBANKBALANCEAMOUNT"),
            }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                string retValue = string.Format("{1}{0}{2}{0}{3}",
                Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstDetail.GetType().FullName, lstDetail.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, retValue);
            }
            // ElementAt(0) is reached only after the empty-table check above has returned, so at
            // least one row exists here.
            return (Serialization.Server.Serialize(lstDetail.ElementAt(0)));
        }
        #endregion

        #region ParticularAccount
        /// <summary>
        /// Loads all general accounts, keeps them in mmodGeneralAcct and returns them serialized.
        /// It returns null, and leaves the field as it was, when the table is empty.
        /// </summary>
        public modZipClass getGeneralAccount()
        {
            dalPaymentEntry otasentupdat = new dalPaymentEntry(CurModUser);
            DataTable dt = otasentupdat.getGeneralAccount();
            if (dt.Rows.Count == 0)
                return null;
            mmodGeneralAcct =
            dt.Rows.Cast<DataRow>().Select(dr => new modGeneralAcct()
            {
                NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                CGROUPCODE = dr.GetString("CGROUPCODE"),
                CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                CDPACCOUNT = dr.GetString("CDPACCOUNT"),
            }).AsParallel().ToList();

            if (CurModUser.IsBranchLogin)
            {
                string retValue = string.Format("{1}{0}{2}{0}{3}",
                Environment.NewLine, MethodBase.GetCurrentMethod().Name, mmodGeneralAcct.GetType().FullName, mmodGeneralAcct.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, retValue);
            }
            return (Serialization.Server.Serialize(mmodGeneralAcct));
        }
        /// <summary>
        /// Looks up an account by code and returns all matching rows serialized. NFIRMNUMBER is not
        /// filled in on these objects, unlike in getGeneralAccount.
        /// </summary>
        public modZipClass getParticularAccount(string caccountcode)
        {
            List<modGeneralAcct> lstDetail = null;
            dalPaymentEntry otasentupdat = new dalPaymentEntry(CurModUser);
            DataTable dt = otasentupdat.getParticularAccount(caccountcode);
            // Emptiness only triggers SendMessage. If control continues, an empty list is
            // serialized and returned.
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Account Name not found");
            lstDetail =
            dt.Rows.Cast<DataRow>().Select(dr => new modGeneralAcct()
            {
                CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                CACCOUNTNAME = dr.GetString("CACCOUNTNAME"),
                CGROUPCODE = dr.GetString("CGROUPCODE"),
                CDPACCOUNT = dr.GetString("CDPACCOUNT"),
                CBRANCHCODE = dr.GetString("CBRANCHCODE"),
            }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                string retValue = string.Format("{1}{0}{2}{0}{3}",
                Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstDetail.GetType().FullName, lstDetail.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, retValue);
            }

            return (Serialization.Server.Serialize(lstDetail));
        }
        #endregion

        #region Save PaymentEntry Details
        /// <summary>
        /// Saves a payment voucher through the data layer, which answers with a status string. If
        /// HasError flags that string, SendException receives the whole text.
        /// </summary>
        public string SavePaymentDetail(modPaymentEntry vmodPaymentEntry)
        {
            dalPaymentEntry otasentupdat = new dalPaymentEntry(CurModUser);
            string vMSG = otasentupdat.SavePaymentDetail(vmodPaymentEntry);

            if (ExceptionFormating.HasError(vMSG))
                ExceptionFormating.SendException(vMSG);

            // Drops the first two characters of the data layer's message. The string must be at
            // least two characters long, or Substring throws ArgumentOutOfRangeException.
            return vMSG.Substring(2);
        }
        #endregion

        #region GetReciptBankDetail
        /// <summary>
        /// Fetches the bank account details registered against a client BOID and returns every
        /// matching row serialized.
        /// </summary>
        public modZipClass getReciptBankDetail(string vBoid)
        {
            List<modReciptBankDetail> lstDetail = new List<modReciptBankDetail>();
            dalPaymentEntry otasentupdat = new dalPaymentEntry(CurModUser);
            DataTable dtCb = otasentupdat.getReciptBankDetail(vBoid);
            if (dtCb.Rows.Count == 0)
                ExceptionFormating.SendException("Account Detail not found");

            lstDetail = dtCb.Rows.Cast<DataRow>().Select(dr => new modReciptBankDetail()
            {
                NFIRMNUMBER = dr.GetInt32("NFIRMNUMBER"),
                CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                CDPINTERNALREFERENCENO = dr.GetString("CDPINTERNALREFERENCENO"),
                CBANKACCOUNTNUMBER = dr.GetString("CBANKACCOUNTNUMBER"),
                NBANKACCOUNTTYPE = dr.GetInt32("NBANKACCOUNTTYPE"),
                CBANKNAME = dr.GetString("CBANKNAME"),
                CBANKPINCODE = dr.GetString("CBANKPINCODE"),
                CBANKMICRCODE = dr.GetString("CBANKMICRCODE"),
                CIFSCCODE = dr.GetString("CIFSCCODE")
            }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                string retValue = string.Format("{1}{0}{2}{0}{3}",
                Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstDetail.GetType().FullName, lstDetail.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, retValue);
            }

            return (Serialization.Server.Serialize(lstDetail));
        }
        #endregion

        #region Save Journal Voucher
        /// <summary>
        /// Follows the same save pattern as SavePaymentDetail: the data layer returns a status
        /// string, HasError checks it, and the first two characters are removed from the value
        /// returned.
        /// </summary>
        public string SaveJournalVoucher(modJournalVoucher vmodJournalVoucher)
        {
            dalPaymentEntry otasentupdat = new dalPaymentEntry(CurModUser);
            string vMSG = otasentupdat.SaveJournalVoucher(vmodJournalVoucher);

            if (ExceptionFormating.HasError(vMSG))
                ExceptionFormating.SendException(vMSG);

            return vMSG.Substring(2);
        }
        #endregion

        /// <summary>
        /// Loads a journal voucher in the mode set by CMUACT. Insert mode ("I") reports an existing
        /// voucher through SendException. Update mode ("U") builds the line list and a header.
        /// Other cases return a new empty header with an empty line list.
        /// </summary>
        public modZipClass getJournalVoucherDetail(modJournalVoucher vmodJournalVoucher)
        {
            dalPaymentEntry otasentupdat = new dalPaymentEntry(CurModUser);
            DataTable dt = otasentupdat.getJournalVoucherDetail(vmodJournalVoucher);
            ListContainer lstResult = new ListContainer();
            modJournalVoucher vmodJournal = new modJournalVoucher();
            List<modJournalVoucherDetails> ListVoucherDetails = new List<modJournalVoucherDetails>();

            if (vmodJournalVoucher.CMUACT == "I" && dt.Rows.Count > 0)
                ExceptionFormating.SendException("Voucher Details already Exist");

            if (vmodJournalVoucher.CMUACT == "U") //LoadDetail
            {
                if (dt.Rows.Count == 0)
                    ExceptionFormating.SendException("No Data Found");

                // Column names are read in lower case here, unlike the upper-case names in the
                // payment methods above.
                ListVoucherDetails = dt.Rows.Cast<DataRow>().Select(dr => new modJournalVoucherDetails()
                {
                    CACCOUNTCODE = dr.GetString("caccountcode"),
                    CACCOUNTNAME = dr.GetString("caccountname"),
                    NJOURNALDEBIT = dr.GetDouble("njournaldebit"),
                    NJOURNALCREDIT = dr.GetDouble("njournalcredit"),
                    CJOURNALDEBITCREDIT = dr.GetString("cjournaldebitcredit"),
                    CJOURNALDESCRIPTION = dr.GetString("cjournaldescription")
                }).ToList();

                // The date, branch and voucher number are taken from one result row; the series
                // fields come from the request. Totals are summed over all mapped lines. Example:
                // debits 500 and 300 against one credit of 800 give NDRAMOUNT 800 and NCRAMOUNT
                // 800.
                vmodJournal = dt.Rows.Cast<DataRow>().Select(dr => new modJournalVoucher()
                {
                    CSERIESTYPE = vmodJournalVoucher.CSERIESTYPE,
                    DJOURNALDATE = dr.GetDateTime("djournaldate"),
                    CBRANCHCODE = dr.GetString("cbranchcode"),
                    CSERIESCODE = vmodJournalVoucher.CSERIESCODE,
                    NCRAMOUNT = ListVoucherDetails.Sum(p => p.NJOURNALCREDIT),
                    NDRAMOUNT = ListVoucherDetails.Sum(p => p.NJOURNALDEBIT),
                    NLASTSERIESNO = vmodJournalVoucher.NLASTSERIESNO,
                    CJOURNALVOUCHER = dr.GetString("cjournalvoucher")
                }).AsParallel().First();
            }

            // The container order is header first, then lines, in every mode.
            lstResult.Add(vmodJournal);
            lstResult.Add(ListVoucherDetails);

            // The branch log counts journal lines, not headers.
            if (CurModUser.IsBranchLogin)
            {
                string retValue = string.Format("{1}{0}{2}{0}{3}",
                Environment.NewLine, MethodBase.GetCurrentMethod().Name, ListVoucherDetails.GetType().FullName, ListVoucherDetails.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, retValue);
            }

            return bllBase.ZipWithSerialization(lstResult);
        }

        /// <summary>
        /// Lists the journal vouchers of a series type and code for preview, one entry per returned
        /// row. Each entry holds the account code and name, the voucher number and the date.
        /// </summary>
        public modZipClass getJournalVoucherPreview(string CSeriesType, string CSeriesCode)
        {
            dalPaymentEntry ojDS = new dalPaymentEntry(CurModUser);
            DataTable dt = ojDS.getJournalVoucherPreview(CSeriesType, CSeriesCode);
            List<modJournalVoucherPreview> lstResult = new List<modJournalVoucherPreview>();

            // An empty result only goes to SendException. If control continues, an empty list is
            // packed and returned.
            if (dt.Rows.Count == 0)
                ExceptionFormating.SendException("No Data Found");

            lstResult = dt.Rows.Cast<DataRow>().Select(dr => new modJournalVoucherPreview()
            {
                CACCOUNTCODE = dr.GetString("caccountcode"),
                CACCOUNTNAME = dr.GetString("caccountname"),
                CJOURNALVOUCHER = dr.GetString("cjournalvoucher"),
                DJOURNALDATE = dr.GetDateTime("djournaldate")
            }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                string retValue = string.Format("{1}{0}{2}{0}{3}",
                Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstResult.GetType().FullName, lstResult.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, retValue);
            }

            return bllBase.ZipWithSerialization(lstResult);
        }

        /// <summary>
        /// Lists cash/bank receipt and payment vouchers of a series for preview. The voucher number
        /// is stored in CDOCUMENT and the date in DCASHBANKDATE.
        /// </summary>
        public modZipClass getCashBankReceiptPaymentPreview(string vSeries)
        {
            dalPaymentEntry ojDS = new dalPaymentEntry(CurModUser);
            DataTable dt = ojDS.getCashBankReceiptPaymentPreview(vSeries);
            List<modCashBankReceiptPreview> lstResult = new List<modCashBankReceiptPreview>();

            if (dt.Rows.Count == 0)
                ExceptionFormating.SendException("No Data Found");

            // Each row becomes one preview entry, so a voucher that returns several rows appears
            // several times in the list.
            lstResult = dt.Rows.Cast<DataRow>().Select(dr => new modCashBankReceiptPreview()
            {
                CACCOUNTCODE = dr.GetString("caccountcode"),
                CACCOUNTNAME = dr.GetString("caccountname"),
                CDOCUMENT = dr.GetString("cvouchernumber"),
                DCASHBANKDATE = dr.GetDateTime("dcashbankdate")
            }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                string retValue = string.Format("{1}{0}{2}{0}{3}",
                Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstResult.GetType().FullName, lstResult.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, retValue);
            }
            return bllBase.ZipWithSerialization(lstResult);
        }
        #endregion
    }
}
