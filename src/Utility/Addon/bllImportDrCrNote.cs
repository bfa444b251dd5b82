/*
 * Imports and removes debit/credit note and bulk journal entries for CurModUser. getCBSeries
 * reuses bllPaymentEntry to list series. setImportDrCrNote and setBulkJVDelete call
 * dalImportDrCrNote and either report a flagged status or return it minus its first two
 * characters. setBulkJVImport runs the bulk import in the data layer, then reads a comma-separated
 * file from the user's output folder and returns its lines as zipped modImportDrCrNote items, with
 * the raw status handed back through vError. That file is named after the parameter's
 * ReportFileName and is read only after the data-layer call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using BusinessLogicLayer;
using BusinessLogicLayer.Transactions;
using DataAccessLayer.Utility.Addon;
using Model.Utility.Addon;
using Model.Helper;

namespace BusinessLogicLayer.Utility.Addon
{
    public sealed class bllImportDrCrNote
    {
        Model.User.modUsers _curModUser;

        public Model.User.modUsers CurModUser
        {
            get { return _curModUser; }
            set { _curModUser = value; }
        }

        public bllImportDrCrNote(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

        public Model.Settings.modZipClass getCBSeries(string vCBSeries)
        {

            // The series lookup goes to bllPaymentEntry with the same user, and the result is
            // serialized without zipping.
            List<Model.Transactions.modPaymentVoucherSeries> oList = new bllPaymentEntry(CurModUser).getCBSeries(vCBSeries);
            return bllBase.SerializationWithoutZip(oList);
        }

        public string setImportDrCrNote(Model.Utility.Addon.ImportDrCrNoteParam vImportDrCrNoteParam)
        {
            string error = string.Empty;
            error = new dalImportDrCrNote(CurModUser).setImportDrCrNote(vImportDrCrNoteParam);
            if (Model.ExceptionFormating.HasError(error))
                Model.ExceptionFormating.SendException(error);

            // Returns the status with its first two characters removed; a status shorter than two
            // characters would make Substring throw.
            return error.Substring(2);
        }

        public Model.Settings.modZipClass setBulkJVImport(Model.Utility.Addon.ImportDrCrNoteParam vImportDrCrNoteParam, out string vError)
        {

            Model.Settings.modZipClass oConnectionString = null;
            string error = string.Empty;
            error = new dalImportDrCrNote(CurModUser).setBulkJVImport(vImportDrCrNoteParam);
            // vError receives the raw status before any file is read, and no HasError check is
            // made here.
            vError = error;
            // The parameter is cast to ReportBase to read ReportFileName; for a name of JV1 the
            // path is COUTPUTFOLDERPATH combined with JV1.ldA.
            string fn = System.IO.Path.Combine(CurModUser.COUTPUTFOLDERPATH, string.Format("{0}.ldA", ((Model.MainReports.ReportBase)vImportDrCrNoteParam).ReportFileName));

            string FileOutput = bllHelper.DownloadFile(fn);

            // Splitting on Environment.NewLine with StringSplitOptions.None keeps empty entries,
            // such as the one after a trailing newline; the length check below skips them.
            string[] arrFileOutput = (FileOutput.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.None));

            List<Model.Utility.Addon.modImportDrCrNote> omodFinBankTransferWithouteIntimationFinalList = new List<Model.Utility.Addon.modImportDrCrNote>();
            try
            {
    for (int i = 0; i < arrFileOutput.Length; i++)
    {
        if (arrFileOutput[i].Length > 0)
        {
            // Fields are read by position: 0 branch, 1 date, 2 account, 3 debit, 4 credit, 5
            // narration, 6 voucher number. A line with fewer than seven fields raises
            // IndexOutOfRangeException, and a non-numeric amount raises FormatException; both are
            // caught below. Amounts are parsed with the current culture.
            string[] temp = arrFileOutput[i].Split(',');
            omodFinBankTransferWithouteIntimationFinalList.Add(
                              new Model.Utility.Addon.modImportDrCrNote()
                              {
                                  CBRANCHCODE = Convert.ToString(temp[0]),
                                  DDATE = Convert.ToString(temp[1]),
                                  CACCOUNTCODE = Convert.ToString(temp[2]),
                                  NDEBITAMOUNT = Convert.ToDouble(temp[3]),
                                  NCREDITAMOUNT = Convert.ToDouble(temp[4]),
                                  CNARRATION = Convert.ToString(temp[5]),
                                  CVOUCHERNUMBER = Convert.ToString(temp[6])
                              });
        }
    }

    // An empty result goes to SendMessage rather than SendException; the list is returned only
    // from the else branch.
    if (omodFinBankTransferWithouteIntimationFinalList == null || omodFinBankTransferWithouteIntimationFinalList.Count == 0)
        Model.ExceptionFormating.SendMessage("Record Not Found");
    else
    {
        if (CurModUser.IsBranchLogin)
        {
            string branchMsg = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, omodFinBankTransferWithouteIntimationFinalList.GetType().FullName, omodFinBankTransferWithouteIntimationFinalList.Count);
            bllHelper.WriteBranchHitLog(CurModUser.LoginName, branchMsg);
        }
        return bllBase.ZipWithSerialization(omodFinBankTransferWithouteIntimationFinalList);
    }
            }
            catch (Exception ex)
            {
                // Any reading or parsing error inside the try is passed on by its message text
                // only.
                Model.ExceptionFormating.SendException(ex.Message);
            }
            // oConnectionString is never assigned, so this serializes null.
            return bllBase.ZipWithSerialization(oConnectionString);

        }

        public string setBulkJVDelete(Model.Utility.Addon.ImportDrCrNoteParam vImportDrCrNoteParam)
        {

            string error = string.Empty;
            error = new dalImportDrCrNote(CurModUser).setBulkJVDelete(vImportDrCrNoteParam);
            // Same status handling as setImportDrCrNote: a flagged status goes to SendException,
            // otherwise its first two characters are dropped.
            if (Model.ExceptionFormating.HasError(error))
                Model.ExceptionFormating.SendException(error);

            return error.Substring(2);
        }

        private List<Model.Utility.Addon.modUnmarkFinTransferFlag> FillUnmarkFinTransferFlag(DataTable vDataTable)
        {
            List<Model.Utility.Addon.modUnmarkFinTransferFlag> omodUnmarkFinTransferFlagList = null;

            if (vDataTable.Rows.Count == 0)
                return null;
            omodUnmarkFinTransferFlagList = (from dr in vDataTable.Rows.Cast<DataRow>()
                                         select new Model.Utility.Addon.modUnmarkFinTransferFlag
                                         {
                                             CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                             CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                             CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
                                             CBRANCHNAME = dr.GetString("BRANCHNAME"),
                                             CFAMILYNAME = dr.GetString("FAMILYNAME"),
                                             NTRANSFER = dr.GetInt32("TRANSFER")
                                         }).ToList();
            return omodUnmarkFinTransferFlagList;
        }
    }
}
