/*
 * Fetches transaction valuation rows for a TransactionValuationParam through
 * dalTransactionValuation. Each row becomes a modTransactionValuation with client, ISIN, company
 * and the QUANTITY_VALUE number, and the list is returned serialized with
 * Serialization.Server.Serialize. The user is held in a private property, so it can only be set
 * through the constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Model;
using DataAccessLayer;
using Serialization;
using Model.MISReports;
using DataAccessLayer.MISReports;

namespace BusinessLogicLayer.MISReports
{
    /// <summary>
    /// Summary description for bllTransactionValuation
    /// </summary>
    public class bllTransactionValuation
    {
        #region Copy this region to all BLL
        /// <summary>
        /// The user passed to the data-access object and used for the branch logging check.
        /// </summary>
        private Model.User.modUsers currUser;
        #region *Properties
        private Model.User.modUsers CurrUser
        {
            get { return currUser; }
            set { currUser = value; }
        }
        #endregion
        #region Constructor
        public bllTransactionValuation(Model.User.modUsers vCurrUser)
        {
            CurrUser = vCurrUser;
        }
        #endregion
        #endregion

        #region *Methods

        public Model.Settings.modZipClass getTransactionValuation(TransactionValuationParam vTransactionValuationParam)
        {
            dalTransactionValuation oTransactionValuation = new dalTransactionValuation(CurrUser);
            List<modTransactionValuation> oTransactionValuations = new List<modTransactionValuation>();
            System.Data.DataTable dr = oTransactionValuation.getTransactionValuation(vTransactionValuationParam);
            // A null table and an empty table both lead to the same "Record Not found" message.
            if (dr == null) Model.ExceptionFormating.SendMessage("Record Not found");
            if (dr.Rows.Count == 0) Model.ExceptionFormating.SendMessage("Record Not found");
            // The source column QUANTITY_VALUE is read as a double into NQUANTITY_VALUE; the other
            // four fields are strings.
            oTransactionValuations = (from DataRow oRow in dr.Rows
                           select new Model.MISReports.modTransactionValuation
                           {
                               CCLIENTBOID = oRow.GetString("CCLIENTBOID"),
                               CCLIENTNAME = oRow.GetString("CCLIENTNAME"),
                               CISINCODE = oRow.GetString("CISINCODE"),
                               CCOMPANYNAME = oRow.GetString("CCOMPANYNAME"),
                               NQUANTITY_VALUE = oRow.GetDouble("QUANTITY_VALUE")
                           }).ToList();
            // For branch logins, logs the method name, list type name and row count under the
            // login name.
            if (CurrUser.IsBranchLogin)
            {
                string strLog = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, oTransactionValuations.GetType().FullName, oTransactionValuations.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, strLog);
            }
            return Serialization.Server.Serialize(oTransactionValuations);

        }

        #endregion
    }
}
