/*
 * Loads ISIN records and ISIN-wise transaction rows through dalIsinWiseTransaction and maps the
 * resulting DataTables into model lists. The results are returned either zipped and serialized
 * inside a ListContainer, or in a dictionary for a report. The public entry points all go through
 * getIsinWiseTransaction for transaction rows and through the two Fill helpers for row mapping.
 * The user passed to the constructor is shared state: both DAL objects are built with it, and the
 * Fill helpers read its branch-login flag and login name for hit logging.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;

using Model;
using Model.User;
using Model.Settings;
using Model.MainReports;
using Model.MainReports.IsinWiseDetails;
using DataAccessLayer;
using DataAccessLayer.MainReports.IsinWiseDetails;

namespace BusinessLogicLayer.MainReports.IsinWiseDetails
{
    public sealed class bllIsinWiseTransaction
    {
        #region Constructor

        private string _OldKey;
        private int _OldIndex = 0;
        private int _CurrentIndex = 1;
        private modUsers _CurModUser = null;
        /// <summary>
        /// The user context handed to every dalIsinWiseTransaction this class creates, and checked
        /// by the Fill helpers to decide whether to write a branch hit log.
        /// </summary>
        public modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }
        /// <summary>
        /// The user must not be null, because the Fill helpers dereference CurModUser to read
        /// IsBranchLogin.
        /// </summary>
        public bllIsinWiseTransaction(modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion Constructor
        #region Public Method
        //IsinForTransaction
        public modZipClass getIsinForTransaction(IsinWiseParam vIsinWiseParam)
        {
            ListContainer lstContainer;
            List<modIsinForTransaction> data1 = new List<modIsinForTransaction>();
            List<modIsinWiseTransaction> data2 = new List<modIsinWiseTransaction>();
            string tableName = string.Empty;
            DataTable getIsinDetails = null;
            DataTable getIsinWiseTransaction = null;
            lstContainer = new ListContainer();

            // The ISIN lookup is the first step, and transaction details are fetched only when it
            // returns at least one row.
            getIsinDetails = new dalIsinWiseTransaction(CurModUser).getIsinForTransaction(vIsinWiseParam);
            if (getIsinDetails != null && getIsinDetails.Rows.Count > 0)
            {
                data1 = FillIsinForTransaction(getIsinDetails);
                lstContainer.Add(data1);
                // The caller's parameter object is modified here. Both client-code bounds are set
                // to the CISINCODE of the first ISIN row only, and the same object is then passed
                // on to the transaction query.
                if (vIsinWiseParam.bGetWithDetails)
                {
                    vIsinWiseParam.FromClientCode = Convert.ToString(getIsinDetails.Rows[0]["CISINCODE"]);
                    vIsinWiseParam.ToClientCode = Convert.ToString(getIsinDetails.Rows[0]["CISINCODE"]);
                    getIsinWiseTransaction = this.getIsinWiseTransaction(vIsinWiseParam);
                    // If the transaction table has no rows, FillIsinWiseTransaction returns null,
                    // and that null is added to the container as the second entry.
                    data2 = FillIsinWiseTransaction(getIsinWiseTransaction);
                    lstContainer.Add(data2);
                }
            }
            else
            {
                ExceptionFormating.SendMessage("Isin Details Not Found.");
            }
            // The container is zipped even when nothing was added, so the caller receives an empty
            // package rather than null.
            return bllBase.ZipWithSerialization(lstContainer);
        }

        //TransactionDetails
        public modZipClass getIsinWiseTransactionDetails(IsinWiseParam vIsinWiseParam)
        {
            ListContainer lstContainer;
            List<modIsinWiseTransaction> data1 = new List<modIsinWiseTransaction>();
            string tableName = string.Empty;
            DataTable getIsinWiseTransaction = null;
            lstContainer = new ListContainer();

            // Unlike getIsinForTransaction, this method skips the ISIN lookup and queries
            // transactions directly with the caller's parameters as given.
            getIsinWiseTransaction = this.getIsinWiseTransaction(vIsinWiseParam);
            if (getIsinWiseTransaction != null && getIsinWiseTransaction.Rows.Count > 0)
            {
                data1 = FillIsinWiseTransaction(getIsinWiseTransaction);
                lstContainer.Add(data1);
            }
            else
            {
                ExceptionFormating.SendMessage("Isin Wise Transaction Details Not Found.");
            }
            return bllBase.ZipWithSerialization(lstContainer);

        }
        /// <summary>
        /// This is the shared fetch used by the other public methods. It returns the DAL table
        /// unchanged, including a null or empty table, after sending the not-found message.
        /// </summary>
        public DataTable getIsinWiseTransaction(IsinWiseParam vIsinWiseParam)
        {
            List<modIsinWiseTransaction> data1 = new List<modIsinWiseTransaction>();
            string tableName = string.Empty;
            DataTable getIsinWiseTransaction = null;

            getIsinWiseTransaction = new dalIsinWiseTransaction(CurModUser).getIsinWiseTransaction(vIsinWiseParam);
            if (getIsinWiseTransaction == null || getIsinWiseTransaction.Rows.Count == 0)
            { ExceptionFormating.SendMessage("Isin Wise Transaction Details Not Found.");}
            return getIsinWiseTransaction;
        }
        public Dictionary<string, object> getIsinWiseTransactionXtraReport(IsinWiseParam vIsinWiseParam)
        {
            DataTable getIsinWiseTransaction = null;
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            List<modIsinWiseTransaction> listIsenWiseTransaction = new List<modIsinWiseTransaction>();
            
            getIsinWiseTransaction = this.getIsinWiseTransaction(vIsinWiseParam);
            // The table is named before the row check, so a non-null empty table still carries the
            // name "tblIsinTransaction".
            if (getIsinWiseTransaction != null)
                getIsinWiseTransaction.TableName = "tblIsinTransaction";
            if (getIsinWiseTransaction != null && getIsinWiseTransaction.Rows.Count > 0)
            {
                listIsenWiseTransaction = FillIsinWiseTransaction(getIsinWiseTransaction);
            }
            // The list starts empty and is replaced only when rows exist, so this check covers
            // both the no-table case and the zero-row case.
            if (listIsenWiseTransaction == null || listIsenWiseTransaction.Count == 0)
                ExceptionFormating.SendMessage("Record not found");
            // The report reads the list under the key "IsinWiseTransaction". It is added even when
            // empty, so the key is present in both cases.
            parameters.Add("IsinWiseTransaction", listIsenWiseTransaction);
            return parameters;
        }
        #endregion Public Method

        #region Private Method
        private List<modIsinForTransaction> FillIsinForTransaction(DataTable vDataTable)
        {
            List<modIsinForTransaction> list = null;

            // An empty table yields null rather than an empty list. Callers must handle a null
            // result.
            if (vDataTable.Rows.Count <= 0) return null;

            list = (from DataRow dr in vDataTable.Rows
                    select new modIsinForTransaction()
                    {
                        // CISINCODE and CCOMPANYNAME are required columns. CBRANCHCODE and
                        // CFAMILYCODE are optional, and each falls back to an empty string when
                        // the column is absent.
                        CISINCODE = dr.GetString("CISINCODE"),
                        CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                        CBRANCHCODE = vDataTable.Columns.Contains("CBRANCHCODE") ? dr.GetString("CBRANCHCODE") : "",
                        CFAMILYCODE = vDataTable.Columns.Contains("CFAMILYCODE") ? dr.GetString("CFAMILYCODE") : ""
                    }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                // The log text has three lines: the method name, the list's full type name, and
                // the row count. For 3 rows the text is "FillIsinForTransaction", then the generic
                // List type name, then "3".
                string message = string.Format("{1}{0}{2}{0}{3}",
                    Environment.NewLine,
                    MethodBase.GetCurrentMethod().Name,
                    list.GetType().FullName,
                    list.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, message);
            }

            return list;
        }
        private int ApplyIndex(string currentKey)
        {
            if (currentKey == _OldKey) return _OldIndex;
            _OldKey = currentKey;
            _OldIndex++;
            return _CurrentIndex++;
        }
        private List<modIsinWiseTransaction> FillIsinWiseTransaction(DataTable vDataTable)
        {
            List<modIsinWiseTransaction> list = null;
            // As in FillIsinForTransaction, zero rows return null rather than an empty list.
            if (vDataTable.Rows.Count <= 0) return null;
            list = (from DataRow dr in vDataTable.Rows
                    select new modIsinWiseTransaction()
                    {
                        // Every column here is read unconditionally, so the DAL result must
                        // contain all of them. The quantity columns are named CREDITQTY, DEBITQTY
                        // and BALANCE, and they map to NCREDITQTY, NDEBITQTY and NCLOSINGBAL.
                        NTRANSACTIONTYPE = dr.GetInt32("NTRANSACTIONTYPE"),
                        CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                        CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                        DTRANSACTIONDATE = dr.GetDateTime("DTRANSACTIONDATE"),
                        NNSDLDPMTRANSACTIONNO = dr.GetInt64("NNSDLDPMTRANSACTIONNO"),
                        CNSDLDESCRIPTION = dr.GetString("CNSDLDESCRIPTION"),
                        NCREDITQTY = dr.GetDouble("CREDITQTY"),
                        NDEBITQTY = dr.GetDouble("DEBITQTY"),
                        NCLOSINGBAL = dr.GetDouble("BALANCE"),
                        CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                        CFAMILYNAME = dr.GetString("CFAMILYNAME"),
                        CBRANCHCODE = dr.GetString("CBRANCHCODE"),
                        CFAMILYCODE = dr.GetString("CFAMILYCODE"),
                        CISINCODE = dr.GetString("CISINCODE"),
                        CCOMPANYNAME = dr.GetString("CCOMPANYNAME"),
                        CTRANTYPEDESCRIPTION = dr.GetString("CTRANTYPEDESCRIPTION"),
                        CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE")
                    }).ToList();
            // Branch logins get the same three-line hit log as in FillIsinForTransaction, here
            // with this method's name and the transaction row count.
            if (CurModUser.IsBranchLogin)
            {
                string message = string.Format("{1}{0}{2}{0}{3}",
                    Environment.NewLine,
                    MethodBase.GetCurrentMethod().Name,
                    list.GetType().FullName,
                    list.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, message);
            }

            return list;
        }
        #endregion Private Method
    }

}
