/*
 * Lists the additional charges recorded for a transaction date, looks up a client name by its ID,
 * and saves charges from a named file. The list is wrapped in a container and serialised, and a
 * branch login also logs the method, list type and row count.
 */
using DataAccessLayer.Transactions;
using DataAccessLayer.Transactions.BillDataGeneration;
using Model;
using Model.Settings;
using Model.Transactions;
using Model.Transactions.BillDataGeneration;
using Model.User;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;


namespace BusinessLogicLayer.Transactions.BillDataGeneration
{
    public class bllAdditionalCharges
    {
        public bllAdditionalCharges(modUsers oUser)
        {
            CurrUser = oUser;
        }

        private modUsers CurrUser
        {
            get;
            set; 
        }

        public modZipClass getAdditionalChargesDetails(DateTime TransDate)
        {
            var listContainer = new ListContainer();

            var objAdditionalChargesDetails = new List<modAdditionalCharges>();

            // A null table leaves the container empty. The logged count is then zero, taken from
            // the list created above.
            DataTable AdditionalChargesDetails = new dalAdditionalCharges(CurrUser).getAdditionalChargesDetails(TransDate);

            if (AdditionalChargesDetails != null)
            {
                objAdditionalChargesDetails = (from DataRow dr in AdditionalChargesDetails.Rows
                                               select new modAdditionalCharges()
                                               {
                                                   // The ROWID and CDELETED columns fill CROWID and
                                                   // NDELETED, whose names differ from their columns.
                                                   CCLIENTBOID = BLLExtension.GetString(dr, "CCLIENTBOID"),
                                                   CCLIENTNAME = BLLExtension.GetString(dr, "CCLIENTNAME"),
                                                   NFEESCODE = BLLExtension.GetInt32(dr, "NFEESCODE"),
                                                   CNSDLDESCRIPTION = BLLExtension.GetString(dr, "CNSDLDESCRIPTION"),
                                                   NMANUALRATE = BLLExtension.GetDouble(dr, "NMANUALRATE"),
                                                   CROWID = BLLExtension.GetString(dr, "ROWID"),
                                                   NDELETED = BLLExtension.GetString(dr, "CDELETED")
                                               }).ToList();
                listContainer.Add(objAdditionalChargesDetails);
            }

            // The log line is written whether or not any rows came back.
            if (CurrUser.IsBranchLogin)
            {
                string strMessage = (string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, objAdditionalChargesDetails.GetType().FullName, objAdditionalChargesDetails.Count));

                bllHelper.WriteBranchHitLog(CurrUser.LoginName, strMessage);
            }

            return Serialization.Server.Serialize(listContainer);
        }

        /// <summary>
        /// Sets Name to the trimmed CCLIENTNAME of the first row the client-ID check returns. Name
        /// starts empty, and an unknown ID is reported through SendMessage before the row is read.
        /// </summary>
        public void getClientName(string BOID, out string Name)
        {
            Name = string.Empty;

            DataTable BOIDDetails = new dalPOAInstructionDetails(CurrUser).verifyBOID(BOID);

            if (BOIDDetails == null || BOIDDetails.Rows.Count == 0) Model.ExceptionFormating.SendMessage("Client ID not found.");
            Name = Convert.ToString(BOIDDetails.Rows[0]["CCLIENTNAME"]).Trim();
        }

        public string SaveDetails(DateTime TransDate, string FileName)
        {
            // The save is handed whole to the data layer, which gets both the date and the file
            // name, and its message comes back as is.
            string strMessage = new dalAdditionalCharges(CurrUser).saveAdditionalChargesDetails(TransDate, FileName);

            return strMessage;
        }
    }
}
