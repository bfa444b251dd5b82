/*
 * Reads and saves unpledge confirmation details for the current user through
 * dalUnPledgeConfirmation. getPledgeConfirmationDetail maps the query rows into
 * modPledgeConfirmation objects, logs branch hits and serializes only the first row, while
 * SavePledgeConfirmationDetail passes the model to the data layer and returns its status message.
 */
namespace BusinessLogicLayer.Transactions
{
    using DataAccessLayer.Transactions;
    using Model;
    using Model.Settings;
    using Model.Transactions;
    using Serialization;
    using System;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using System.Collections.Generic;

    public class bllUnPledgeConfirmation
    {
        // Properties
        public Model.User.modUsers CurModUser { get; set; }

        // Methods
        public bllUnPledgeConfirmation(Model.User.modUsers oUser)
        {
            // Every data-access object and the branch hit log below use this user.
            this.CurModUser = oUser;
        }

        public modZipClass getPledgeConfirmationDetail(modPledgeConfirmation vmodPledgeConfirmation)
        {
            System.Collections.Generic.List<modPledgeConfirmation> modClosureData = null;
            var dalObj = new dalUnPledgeConfirmation(this.CurModUser);
            var vTable = dalObj.getUnPledgeConfirmation(vmodPledgeConfirmation);
            // An empty table triggers only the message; the mapping below still runs and yields an
            // empty list.
            if (vTable.Rows.Count == 0)
                ExceptionFormating.SendMessage("No Record Found In This Pledge Order Number");
            try
            {
                // Both CPLEDGORCLIENT and CCLIENTBOID take the Cpledgorboid column, and
                // CPLEDGORCLIENTNAME takes the pledgee client id column.
                modClosureData = (from dr in vTable.Rows.Cast<DataRow>()
                                  select new modPledgeConfirmation
                                  {
                                      // Convert.ToString of the enum yields its name, so the order
                                      // reference is read only when CACTION equals "Edit"; any
                                      // other action gives 0, and the requested CACTION is copied
                                      // into each result.
                                      NORDERREFNO = (double)(vmodPledgeConfirmation.CACTION == Convert.ToString(Model.Settings.Action.Edit) ? dr.GetInt32("norderrefno") : 0),
                                      CINSTNO_PLEDGEORDERNO = dr.GetString("Cinstructionreferenceno"),
                                      CAGREEMENTNUMBER = dr.GetString("Cagreementno"),
                                      CACTION = vmodPledgeConfirmation.CACTION,
                                      CPLEDGORCLIENT = dr.GetString("Cpledgorboid"),
                                      CCLIENTNAME = dr.GetString("Clname"),
                                      CPLEDGORDP = dr.GetString("Cpledgeedpid"),
                                      CPLEDGORDPNAME = dr.GetString("Dpname"),
                                      CCLIENTBOID = dr.GetString("Cpledgorboid"),
                                      CPLEDGORCLIENTNAME = dr.GetString("Cpledgeeclientid"),
                                      CISINCODE = dr.GetString("Cisincode"),
                                      CISINNAME = dr.GetString("Isinname"),
                                      NQUANTITY = dr.GetInt32("Nquantity"),
                                      DCLOSUREDATE = dr.GetDateTime("Dtransactiondate"),
                                      NSLIPNO = dr.GetInt64("Nserialno"),
                                      DEXECUTIONDATE = dr.GetNullableDateTime("Dexecutiondate"),
                                      DRELEASEDATE = dr.GetNullableDateTime("Dpledgereleasedate"),
                                      DPLEDGEDATE = dr.GetNullableDateTime("Ddateofpledge"),
                                      CACCEPTED_REJECTED = dr.GetString("Ar"),
                                      CREJECTEDNOTES = dr.GetString("Crejectionreason"),
                                      NLOCKINCODE = dr.GetInt32("Nlockincode"),
                                      CTRAN_SUBTRAN = dr.GetString("Tran_Subtran"),
                                  }).ToList<modPledgeConfirmation>();

                if (this.CurModUser.IsBranchLogin)
                {
                    // The log text is the method name, the list's full type name and the row
                    // count, one per line.
                    var text = string.Format("{1}{0}{2}{0}{3}", new object[] { Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, modClosureData.GetType().FullName, modClosureData.Count });
                    bllHelper.WriteBranchHitLog(this.CurModUser.LoginName, text);
                }
            }
            catch (Exception e)
            {
                // If the mapping fails, a message is reported and modClosureData stays null.
                ExceptionFormating.SendMessage(e.Message);
            }
            // Only the first mapped row is returned, so ElementAt(0) needs the list to exist and
            // hold at least one row.
            return Serialization.Server.Serialize(modClosureData.ElementAt(0));
        }

        /// <summary>
        /// Saves the confirmation and reports an error status through SendException; the status
        /// without its first two characters is returned, so it must be at least two characters
        /// long.
        /// </summary>
        public string SavePledgeConfirmationDetail(modPledgeConfirmation vmodPledgeConfirmation)
        {
            var dalObj = new dalUnPledgeConfirmation(this.CurModUser);
            var vStatus = dalObj.SaveUnPledgeConfirmation(vmodPledgeConfirmation);
            if (Model.ExceptionFormating.HasError(vStatus))
                Model.ExceptionFormating.SendException(vStatus);
            return vStatus.Substring(2);
        }
    }
}
