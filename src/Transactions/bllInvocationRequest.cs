/*
 * Looks up a pledge order by number for invocation and returns its rows as serialized closure-grid
 * items. getInvocationPledgeOrderInfo asks dalInvocationRequest, built with the user held in
 * _User, for the order's rows. It maps each row into a modUnPledgeClosureGrid and serializes the
 * list, which is empty when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model.Settings;
using Model.Transactions;
using DataAccessLayer.Transactions;

namespace BusinessLogicLayer.Transactions
{
    public class bllInvocationRequest
    {
        #region Members

        /// <summary>
        /// Backing field for _User, the user passed to the data access and read for IsBranchLogin
        /// and LoginName.
        /// </summary>
        private Model.User.modUsers bji;

        public Model.User.modUsers _User
        {
            get { return bji; }
            set { bji = value; }
        }

        #endregion

        public bllInvocationRequest(Model.User.modUsers _CurrentUser)
        {
            _User = _CurrentUser;
        }

        public Model.Settings.modZipClass getInvocationPledgeOrderInfo(long _PledgeOrderNo)
        {
            DataAccessLayer.Transactions.dalInvocationRequest _dalobj = new dalInvocationRequest(_User);

            // The table and list start empty. The table is replaced by the DAL result, and the
            // list is serialized as empty if no rows come back.
            DataTable dt = new DataTable();
            List<modUnPledgeClosureGrid> Obj = new List<modUnPledgeClosureGrid>();
            dt = _dalobj.getInvocationPledgeOrderInfo(_PledgeOrderNo);
            if (dt.Rows.Count != 0)
            {
                Obj = (from DataRow dr in dt.Rows
                       select new modUnPledgeClosureGrid()
                       {
                           // Both quantities are read as Int32 and widened to double, so 250
                           // becomes 250.0. CPLEDGEORDERNO takes the instruction reference number,
                           // dates are nullable, and among the numbers only the lock-in code is
                           // nullable.
                           CAGREEMENTNO = dr.GetString("Cagreementno"),
                           CISINCODE = dr.GetString("Cisincode"),
                           CISINNAME = dr.GetString("Isinname"),
                           CLOSEDQTY = Convert.ToDouble(dr.GetInt32("Closedqty")),
                           CPLEDGEORDERNO = dr.GetString("Cinstructionreferenceno"),
                           CPLEDGORBOID = dr.GetString("Cpledgorboid"),
                           CPLEDGORDPID = dr.GetString("Cpledgordpid"),
                           DDATEOFPLEDGE = dr.GetNullableDateTime("Ddateofpledge"),
                           DLOCKINDATE = dr.GetNullableDateTime("Dlockindate"),
                           NLOCKINCODE = dr.GetNullableInt32("Nlockincode"),
                           NQUANTITY = Convert.ToDouble(dr.GetInt32("Nquantity")),
                           NSUBTRANSACTION = dr.GetInt32("Nsubtransaction"),
                           NTRANSACTION = dr.GetInt32("Ntransaction"),
                       }).ToList();
                if (_User.IsBranchLogin)
                {
                    // Branch hit log with the method name, list type name and row count, written
                    // only when rows were found.
                    string LogMessage = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, Obj.GetType().FullName, Obj.Count);
                    bllHelper.WriteBranchHitLog(_User.LoginName, LogMessage);
                }
            }
            return Serialization.Server.Serialize(Obj);
        }
    }
}
