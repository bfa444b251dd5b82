/*
 * Loads one pledge confirmation record for a pledge order and saves a confirmation. Each method
 * creates a dalPledgeConfirmation bound to CurModUser. The read path maps the detail table into
 * modPledgeConfirmation objects and logs the count for branch logins. It sends a message when no
 * row, or more than one row, comes back, then serializes the first object. The save path hands the
 * model to the data layer and checks the returned string for an error before stripping its first
 * two characters. CurModUser must be set, as the constructor does, before either method runs.
 */
#region Namespace

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using Model.Settings;
using Model.Transactions;
using Model.User;
using System.Reflection;
using System.Data;
using DataAccessLayer.Transactions;
using Serialization;

#endregion Namespace


namespace BusinessLogicLayer.Transactions
{
    /// <summary>
    /// Holds the user passed in at construction; every data-layer object this class creates is
    /// built from that user.
    /// </summary>
    public class bllPledgeConfirmation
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
        public bllPledgeConfirmation(modUsers oUser)
        {
            CurModUser = oUser;
        }
        #endregion Constructor

        #region getUnPledgeConfirmation
        /// <summary>
        /// Returns the confirmation for the pledge order described by vmodPledgeConfirmation as a
        /// serialized modZipClass. A single detail row is the case that passes without any message.
        /// </summary>
        public Model.Settings.modZipClass getUnPledgeConfirmation(modPledgeConfirmation vmodPledgeConfirmation)
        {
            List<modPledgeConfirmation> _PledgeConfirmation = null;
            dalPledgeConfirmation _dalPledgeConfirmation = new dalPledgeConfirmation(CurModUser);

            DataTable dtblPledgeInvocation = _dalPledgeConfirmation.getPledgeConfirmationDetail(vmodPledgeConfirmation);

            StringBuilder MultiPleDates = null;
            // Zero rows means the data layer found no detail for the pledge order in the input
            // model, and this is reported through SendMessage.
            if (dtblPledgeInvocation.Rows.Count == 0)
                ExceptionFormating.SendMessage("No Record Found In This Pledge Order Number");

            try
            {
                _PledgeConfirmation = (from dr in dtblPledgeInvocation.Rows.Cast<DataRow>()
                                       select new modPledgeConfirmation
                                       {
                                           CINSTNO_PLEDGEORDERNO = dr.GetString("CINSTNO_PLEDGEORDERNO"),
                                           DINSTRUCTIONDATE = dr.GetNullableDateTime("DINSTRUCTIONDATE"),
                                           CAGREEMENTNUMBER = dr.GetString("CAGREEMENTNUMBER"),
                                           CACTION = vmodPledgeConfirmation.CACTION,
                                           CPLEDGORCLIENT = dr.GetString("CPLEDGORCLIENT"),
                                           CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                           CPLEDGORDP = dr.GetString("CPLEDGORDP"),
                                           CPLEDGORDPNAME = dr.GetString("CPLEDGORDPNAME"),
                                           CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                           CPLEDGORCLIENTNAME = dr.GetString("CPLEDGORCLIENTNAME"),
                                           CISINCODE = dr.GetString("CISINCODE"),
                                           CISINNAME = dr.GetString("CISINNAME"),
                                           NTRANSACTION = dr.GetDouble("NTRANSACTION"),
                                           NSUBTRANSACTION = dr.GetDouble("NSUBTRANSACTION"),
                                           NQUANTITY = dr.GetDouble("NQUANTITY"),
                                           DCLOSUREDATE = dr.GetDateTime("DCLOSUREDATE"),
                                           NSLIPNO = dr.GetInt64("NSLIPNO"),
                                           DEXECUTIONDATE = dr.GetNullableDateTime("DEXECUTIONDATE"),
                                           CLOCKINREASON = dr.GetString("CLOCKINREASON"),
                                           DRELEASEDATE = dr.GetNullableDateTime("DRELEASEDATE"),
                                           DPLEDGEDATE = dr.GetNullableDateTime("DPLEDGEDATE"),
                                           CACCEPTED_REJECTED = dr.GetString("CACCEPTED_REJECTED"),
                                           CREJECTEDNOTES = dr.GetString("CREJECTEDNOTES"),
                                           NLOCKINCODE = dr.GetDouble("NLOCKINCODE"),
                                           CTRAN_SUBTRAN = dr.GetString("NTRAN_SUBTRAN")
                                       }).ToList<modPledgeConfirmation>();

                if (CurModUser.IsBranchLogin)
                {
                    // The format puts {0}, the newline, between the method name, the list's full
                    // type name and the row count, giving three lines in the branch hit log.
                    string Message = string.Format("{1}{0}{2}{0}{3}",
                                                   System.Environment.NewLine,
                                                   MethodInfo.GetCurrentMethod().Name,
                                                   _PledgeConfirmation.GetType().FullName,
                                                   _PledgeConfirmation.Count);

                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, Message);
                }

            }
            catch (Exception ex)
            {
                // An exception from mapping or logging, such as a missing column or a value the
                // typed getters cannot read, is passed on as a message.
                ExceptionFormating.SendMessage(ex.Message);
            }
            // More than one row means the order matched several pledge dates. Each DPLEDGEDATE is
            // appended as " dd/MM/yyyy, ", so two rows give the header followed by " d1,  d2, ".
            // The Substring then cuts the last two characters, the trailing ", ".
            if (_PledgeConfirmation.Count > 1)
            {
                MultiPleDates = new StringBuilder("Multiple Pledge Date Found \n");
                for (int x = 0; x < _PledgeConfirmation.Count; x++)
                {
                    MultiPleDates.Append(string.Format(" {0:dd/MM/yyyy}", _PledgeConfirmation.ElementAt(x).DPLEDGEDATE) + ", ");
                }

                ExceptionFormating.SendMessage(MultiPleDates.ToString().Substring(0, MultiPleDates.Length - 2));
            }
            // Only the first mapped record is serialized and returned.
            return Serialization.Server.Serialize(_PledgeConfirmation.ElementAt(0));
        }
        #endregion getUnPledgeConfirmation


        #region SaveUnPledgeConfirmation
        /// <summary>
        /// Saves a pledge confirmation and returns the serial number the data layer produced.
        /// </summary>
        public string SaveUnPledgeConfirmation(modPledgeConfirmation vmodPledgeConfirmation)
        {
            dalPledgeConfirmation _dalPledgeConfirmation = new dalPledgeConfirmation(CurModUser);
            string _SerialNo= _dalPledgeConfirmation.SavePledgeConfirmationDetail(vmodPledgeConfirmation);
            // The data layer returns a single string that carries either an error, detected by
            // HasError and passed to SendException, or a value whose first two characters are
            // removed to give the serial number.
            if (ExceptionFormating.HasError(_SerialNo))
                ExceptionFormating.SendException(_SerialNo);
            return _SerialNo.Substring(2);
        }
        #endregion SaveUnPledgeConfirmation
    }
}
