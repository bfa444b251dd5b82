/*
 * Saves a pledge invocation and reads the pledge order lines used for invocation, each through a
 * data-layer object bound to CurModUser. savePledgeInvocation sends the closure model to
 * dalPledgeInvocation and reports the serial number or error through an out parameter. When the
 * static data setting for instruction details is Y, it also fetches the saved instructions from
 * bllUnPledgeClosure for the same slip number and client BO ID. getInvocationOrderInfo reads order
 * lines through dalUnPledgeClosure, maps only the columns the table has, logs branch hits and
 * serializes the list. Both return a serialized modZipClass, which holds an empty list when
 * nothing is found or the setting is off.
 */
#region Namespace

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataAccessLayer.Transactions;
using Model;
using Model.User;
using Model.Transactions;
using System.Data;
using Model.Settings;
using System.Reflection;
using Serialization;

#endregion Namespace


namespace BusinessLogicLayer.Transactions
{
    public class bllPledgeInvocation
    {
        #region Properties
        private modUsers _modUsers;
        public modUsers CurModUser
        {
            get { return _modUsers; }
            set { _modUsers = value; }
        }
        #endregion Properties

        #region Constructor

        public bllPledgeInvocation(modUsers objUser)
        {
            CurModUser = objUser;
        }

        #endregion Constructor

        #region savePledgeInvocation
        /// <summary>
        /// Returns the post-save instruction list as a modZipClass and sets _Msg to the outcome of
        /// the save.
        /// </summary>
        public Model.Settings.modZipClass savePledgeInvocation(Model.Transactions.modUnPledgeClosure objUnPledgeClosure,out string _Msg)
        {   
            // Starts empty, so an empty list is serialized on error or when instruction details
            // are turned off.
            List<Model.Transactions.modAfterSaveInst> _objAfterSaveInst = new List<modAfterSaveInst>();
            string _SerialNo = string.Empty;
            dalPledgeInvocation _dalPledgeInvocation = new dalPledgeInvocation(CurModUser);
            _SerialNo = _dalPledgeInvocation.SavePledgeInvocation(objUnPledgeClosure);
            // On error, _Msg receives the whole returned string, after SendException has been
            // called with it.
            if (ExceptionFormating.HasError(_SerialNo))
            {
                ExceptionFormating.SendException(_SerialNo);
                _Msg = _SerialNo;
            }
            else
            {
                // On success the first two characters are dropped, so _Msg holds only the serial
                // number; the instruction lookup happens only in this branch.
                _Msg = _SerialNo.Substring(2);
                bllStaticData _bllStaticData = new bllStaticData(CurModUser);
                // ToUpperInvariant lets a stored y or Y both match; any other value skips the
                // lookup and leaves the list empty.
                if (_bllStaticData.showInstructionDetail().ToUpperInvariant() == "Y")
                {
                    bllUnPledgeClosure _bllUnPledgeClosure = new bllUnPledgeClosure(CurModUser);
                    // The lookup uses the slip number and client BO ID from the model that was
                    // just saved, so it fetches the instructions of that save.
                    _objAfterSaveInst = _bllUnPledgeClosure.getUnPledgeInst(objUnPledgeClosure.SlipNumber, objUnPledgeClosure.CCLIENTBOID);
                }
            }
            return Serialization.Server.Serialize(_objAfterSaveInst);
        }
        #endregion savePledgeInvocation

        #region getInvocationOrderInfo

        /// <summary>
        /// Reads the lines of a pledge order for invocation; objUnpledge and _PledgeOrderNo are
        /// passed straight to the query.
        /// </summary>
        public Model.Settings.modZipClass getInvocationOrderInfo(modUnPledgeClosure objUnpledge, string _PledgeOrderNo)
        {
            List<modUnPledgeClosureGrid> UnPledgeClosureGrid = new List<modUnPledgeClosureGrid>();
            dalUnPledgeClosure _dalUnpledgeClosure = new dalUnPledgeClosure(CurModUser);            
            DataTable dtblPledgeInvocation = _dalUnpledgeClosure.getPledgeOrderInfo(objUnpledge, _PledgeOrderNo);

            // With no rows, only the message is sent and the empty list created above is
            // serialized.
            if (dtblPledgeInvocation.Rows.Count > 0)
            {
                UnPledgeClosureGrid = (from dr in dtblPledgeInvocation.Rows.Cast<DataRow>()
                                       select new modUnPledgeClosureGrid
                                       {
                                           // Each property checks for its column first, so a table
                                           // that lacks a column still maps. Strings default to
                                           // empty, quantities and codes to 0, and dates to null.
                                           // For example, a result without Closedqty gives
                                           // CLOSEDQTY 0 on every row.
                                           CAGREEMENTNO = dtblPledgeInvocation.Columns.Contains("Cagreementno")
                                                          ? dr.GetString("Cagreementno")
                                                          : string.Empty,
                                           CISINCODE = dtblPledgeInvocation.Columns.Contains("Cisincode")
                                                     ? dr.GetString("Cisincode")
                                                     : string.Empty,
                                           CISINNAME = dtblPledgeInvocation.Columns.Contains("Isinname")
                                                     ? dr.GetString("Isinname")
                                                     : string.Empty,
                                           CLOSEDQTY = dtblPledgeInvocation.Columns.Contains("Closedqty")
                                                     ? dr.GetInt32("Closedqty")
                                                     : 0,
                                           CPLEDGEORDERNO = dtblPledgeInvocation.Columns.Contains("Cinstructionreferenceno")
                                                          ? dr.GetString("Cinstructionreferenceno")
                                                          : string.Empty,
                                           CPLEDGORBOID = dtblPledgeInvocation.Columns.Contains("Cpledgorboid")
                                                        ? dr.GetString("Cpledgorboid")
                                                        : string.Empty,
                                           CPLEDGORDPID = dtblPledgeInvocation.Columns.Contains("Cpledgordpid")
                                                        ? dr.GetString("Cpledgordpid")
                                                        : string.Empty,
                                           DDATEOFPLEDGE = dtblPledgeInvocation.Columns.Contains("Ddateofpledge")
                                                         ? dr.GetNullableDateTime("Ddateofpledge")
                                                         : null,
                                           DLOCKINDATE = dtblPledgeInvocation.Columns.Contains("Dlockindate")
                                                       ? dr.GetNullableDateTime("Dlockindate")
                                                       : null,
                                           NINVQTY = dtblPledgeInvocation.Columns.Contains("Invqty")
                                                   ? dr.GetInt32("Invqty")
                                                   : 0,
                                           NLOCKINCODE = dtblPledgeInvocation.Columns.Contains("Nlockincode")
                                                       ? dr.GetNullableInt32("Nlockincode")
                                                       : 0,
                                           NQUANTITY = dtblPledgeInvocation.Columns.Contains("Nquantity")
                                                     ? dr.GetInt32("Nquantity")
                                                     : 0,
                                           NSUBTRANSACTION = dtblPledgeInvocation.Columns.Contains("Nsubtransaction")
                                                           ? dr.GetInt32("Nsubtransaction")
                                                           : 0,
                                           NTRANSACTION = dtblPledgeInvocation.Columns.Contains("Ntransaction")
                                                        ? dr.GetInt32("Ntransaction")
                                                        : 0
                                       }).ToList<modUnPledgeClosureGrid>();

                // Branch logins get a hit log entry of method name, list type name and row count,
                // separated by newlines through the {1}{0}{2}{0}{3} format.
                if (CurModUser.IsBranchLogin)
                {
                    string Message = string.Format("{1}{0}{2}{0}{3}",
                                                   System.Environment.NewLine,
                                                   MethodInfo.GetCurrentMethod().Name,
                                                   UnPledgeClosureGrid.GetType().FullName,
                                                   UnPledgeClosureGrid.Count);

                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, Message);
                }
            }
            else
            {
                ExceptionFormating.SendMessage("No Data Found");
            }
            return Serialization.Server.Serialize(UnPledgeClosureGrid);
        }
        #endregion getInvocationOrderInfo

    }
}
