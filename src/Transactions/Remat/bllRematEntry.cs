/*
 * Loads and saves remat entries for the user passed to the constructor. getRematDetails fetches
 * rows for an RRN number and form type from dalRematEntry, maps them through FillRematEntry, and
 * returns the list zipped inside a ListContainer. SetRematEntry sends a modRematEntry to the data
 * layer. It raises the returned message if ExceptionFormating.HasError flags it, and otherwise
 * returns the message without its first two characters. Branch logins get a hit log line after
 * each mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using Model.Utility;
using Model.Settings;
using Model.User;
using Model.Transactions.Remat;
using DataAccessLayer.Transactions.Remat;
using System.Data;
using System.Reflection;

namespace BusinessLogicLayer.Transactions.Remat
{
    public sealed class bllRematEntry
    {
        public modUsers CurModUser { get; set; }

        public bllRematEntry(modUsers oUser)
        {
            CurModUser = oUser;
        }

        #region getRematDetails

        public modZipClass getRematDetails(Int64 vRRNNumber, FormType vFormType, string vAction)
        {
            ListContainer lModList = new ListContainer();
            DataTable lDataTable = new dalRematEntry(CurModUser).getRematDetails(vRRNNumber, vFormType);
            // Null and empty results are both reported through ExceptionFormating.SendMessage;
            // only a non-empty table is mapped and added to the container.
            if (lDataTable == null) ExceptionFormating.SendMessage("Details not found");
            if (lDataTable.Rows.Count == 0) ExceptionFormating.SendMessage("Details not found");
            else
                lModList.Add(FillRematEntry(lDataTable));

            return bllBase.ZipWithSerialization(lModList);
        }

        #endregion

        #region SetRematEntry

        public string SetRematEntry(modRematEntry vRematEntry)
        {
            dalRematEntry ldalRematEntry = new dalRematEntry(CurModUser);
            string lMessage = ldalRematEntry.SetRematEntry(vRematEntry);
            // The error check runs on the untrimmed message, before the two-character prefix is
            // removed.
            if (ExceptionFormating.HasError(lMessage)) ExceptionFormating.SendException(lMessage);
            // Substring(2) throws ArgumentOutOfRangeException if the data layer returns fewer than
            // two characters.
            return lMessage.Substring(2);
        }

        #endregion

        #region FillRematEntry

        private List<modRematEntry> FillRematEntry(DataTable vDataTable)
        {
            List<modRematEntry> lListModeRematEntry = null;
            if (vDataTable.Rows.Count == 0) return null;

            // NNOOFCERTIFICATE and NFILETYPE fall back to 0 when their columns are absent.
            // CCLIENTNAME and CISINNAME are read from columns named CLIENTNAME and ISINNAME.
            // CIsMutualFundISIN becomes "Y" only when Cmutualfundindicator equals "M" exactly, so
            // "m" or an empty value gives "N".
            lListModeRematEntry = vDataTable.Rows.Cast<DataRow>().Select(
                dr => new modRematEntry
                {
                    NTRANSACTION = dr.GetInt64("NTRANSACTION"),
                    DENTRYDATE = dr.GetDateTime("DENTRYDATE"),
                    NRRNNUMBER = dr.GetInt64("NRRNNUMBER"),
                    CRRFNUMBER = dr.GetString("CRRFNUMBER"),
                    NTYPEOFSECURITIES = dr.GetInt32("NTYPEOFSECURITIES"),
                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                    CSECONDHOLDER = dr.GetString("CSECONDHOLDER"),
                    CTHIRDHOLDER = dr.GetString("CTHIRDHOLDER"),
                    CISINCODE = dr.GetString("CISINCODE"),
                    NQUANTITY = dr.GetNullableDouble("NQUANTITY",2),
                    NNOOFCERTIFICATE = vDataTable.Columns.Contains("NNOOFCERTIFICATE") ? dr.GetInt32("NNOOFCERTIFICATE") : 0,
                    CRRNSTATUS = dr.GetString("CRRNSTATUS"),
                    CTYPEOFLOT = dr.GetString("CTYPEOFLOT"),
                    DLOCKINRELEASEDATE = dr.GetNullableDateTime("DLOCKINRELEASEDATE"),
                    NLOCKINCODE = dr.GetInt32("NLOCKINCODE"),
                    CLOCKINREMARKS = dr.GetString("CLOCKINREMARKS"),
                    CCLIENTNAME = dr.GetString("CLIENTNAME"),
                    CISINNAME = dr.GetString("ISINNAME"),
                    CMAKER = dr.GetString("CMAKER"),
                    CSTATUSFLAG = dr.GetString("CSTATUSFLAG"),
                    NFILETYPE = vDataTable.Columns.Contains("NFILETYPE") ? dr.GetInt32("NFILETYPE") : 0,
                    CIsMutualFundISIN = dr.GetString("Cmutualfundindicator") == "M" ? "Y" : "N",
                    CAllUnitsAmountNone = dr.GetString("callunitsamountindicator"),
                    CCourierCode = dr.GetString("ccouriercode"),
                    CInternalID = dr.GetString("cinternaldocumentid"),
                    DDispatchDate = dr.GetDateTime("ddispatchdate")
                }
            ).ToList();
            // The log joins the method name, the list's full type name and the count with
            // newlines.
            if (CurModUser.IsBranchLogin)
            {
                string mHitLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name,
                    lListModeRematEntry.GetType().FullName, lListModeRematEntry.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, mHitLog);
            }
            return lListModeRematEntry;
        }



        #endregion
    }
}
