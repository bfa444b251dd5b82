/*
 * Fetches a transaction-versus-holding reconciliation from dalTranscationHoldingComparison, maps
 * each result row to modTranscationHoldingComparison, and returns the list serialized for the
 * client; it also reports the latest reconciliation date. Both methods create a data-layer object
 * with the user given to the constructor, and that user's branch-login flag decides whether hit
 * logging runs.
 */
using BusinessLogicLayer.Files;
using DataAccessLayer.Files;
using Model;
using Model.Files;
using Model.User;
using Model.Settings;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace BusinessLogicLayer.Files
{
    public class bllTranscationHoldingComparison
    {
        public Model.User.modUsers CurModUser { get; set; }

        public bllTranscationHoldingComparison(modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        public modZipClass getReconcileData(modTranscationHoldingComparison vmodTranscationHoldingComparison)
        {
            dalTranscationHoldingComparison TranscationHoldingComparison = new dalTranscationHoldingComparison(CurModUser);
            DataTable result = TranscationHoldingComparison.getReconcileData(vmodTranscationHoldingComparison);
            List<modTranscationHoldingComparison> transactionData = null;

            if (result == null || result.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record not found");
            try
            {
                // Each row becomes one record. DASONDATE is copied from the request rather than
                // the row, and the three quantity columns go through getValue so that blank values
                // read as zero.
                transactionData = result.Rows.Cast<DataRow>().Select(dr => new modTranscationHoldingComparison
                {
                    BoID = dr.GetString("BoID"),
                    ClientName = dr.GetString("ClientName"),
                    DASONDATE = vmodTranscationHoldingComparison.DASONDATE,
                    ISINName = dr.GetString("ISINName"),
                    ISINCode = dr.GetString("ISINCode"),
                    TranQty = getValue(dr.GetString("TranQty")),
                    HldQty = getValue(dr.GetString("HldQty")),
                    Diff = getValue(dr.GetString("Diff"))
                }).ToList();
                // Logged once after mapping, with the method name getReconcileData, the list's
                // type name and the row count on separate lines.
                if (CurModUser.IsBranchLogin)
                {
                    string lcstring = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, transactionData.GetType().FullName, transactionData.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, lcstring);
                }
                
            }
            catch (Exception ex)
            {
                // An exception raised during mapping, such as a quantity that is not numeric, is
                // passed to SendException with its message. If that call returns, transactionData
                // is still null and null is what gets serialized.
                ExceptionFormating.SendException("Error", ex.Message);
            }
            return Serialization.Server.Serialize(transactionData);
        }
        double getValue(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return 0.0f;
            else
                return Convert.ToDouble(value);
        }

        public string getLastRecoDate()
        {
            string lastRecoDate = string.Empty;

            dalTranscationHoldingComparison TranscationHoldingComparison = new dalTranscationHoldingComparison(CurModUser);

            DataTable result = TranscationHoldingComparison.getLastRecoDate();
            if (result == null || result.Rows.Count == 0)
                ExceptionFormating.SendException("Last Reco date not found.");

            // Only the first row's lastDate is used, and it is formatted with the dd/MM/yyyy
            // pattern, in which each slash becomes the current culture's date separator.
            lastRecoDate = Convert.ToDateTime(result.Rows[0]["lastDate"]).ToString("dd/MM/yyyy");
            return lastRecoDate;
        }

    }
}
