/*
 * Backs the removal of imported instructions for CurModUser. getImportedInstructionsBatchNo lists
 * import batch numbers as combo-box items. getDeleteImportedInstructions returns the rows selected
 * by the parameter as column-name-to-value dictionaries, so whatever columns the data layer
 * returns pass through unchanged. setDeleteImportedInstructions hands the parameter to the data
 * layer and returns its status string. Each method creates its own dalDeleteImportedInstructions
 * with the current user and shares nothing else.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using BusinessLogicLayer;
using DataAccessLayer.Utility.Addon;
using DataAccessLayer;
using Model.Helper;
using Model.Utility.Addon;
using Serialization;

namespace BusinessLogicLayer.Utility.Addon
{
    public sealed class bllDeleteImportedInstructions
    {
        /// <summary>
        /// User for data-access calls and branch-login checks.
        /// </summary>
        Model.User.modUsers _curModUser;

        public Model.User.modUsers CurModUser
        {
            get { return _curModUser; }
            set { _curModUser = value; }
        }

        public bllDeleteImportedInstructions(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

        public Model.Settings.modZipClass getImportedInstructionsBatchNo(Model.Utility.Addon.DeleteImportedInstructionsParam vDeleteImportedInstructionsParam)
        {
            List<Model.Helper.FillAllComboBox> oList = null;
            DataTable odt = new dalDeleteImportedInstructions(CurModUser).getImportedInstructionsBatchNo(vDeleteImportedInstructionsParam);
            if (odt != null && odt.Rows.Count > 0)
            {
                oList = (from dr in odt.Rows.Cast<DataRow>()
                         select new Model.Helper.FillAllComboBox
                         {
                             // NIMPBATCHNO is read twice, as text for display and as Int32 for the
                             // value, so batch 15 shows "15" and carries 15.
                             DISPLAYMEMBER = dr.GetString("NIMPBATCHNO"),
                             VALUEMEMBER = dr.GetInt32("NIMPBATCHNO")
                         }).ToList();

                // The branch hit log records the method name, the list type and the batch count,
                // one per line.
                if (CurModUser.IsBranchLogin)
                {
                    string branchMsg = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, oList.GetType().FullName, oList.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, branchMsg);
                }
            }
            else
                Model.ExceptionFormating.SendException("Imported Instructions Batch Details Does Not Exist.");

            // When the table was empty, oList was never assigned and is null here.
            return Serialization.Server.Serialize(oList);
        }

        public Model.Settings.modZipClass getDeleteImportedInstructions(Model.Utility.Addon.DeleteImportedInstructionsParam vDeleteImportedInstructionsParam)
        {
            // Created empty up front, so a missing table leaves an empty list for serialization.
            List<Dictionary<string, object>> oList = new List<Dictionary<string, object>>();
            DataTable odt = new dalDeleteImportedInstructions(CurModUser).getDeleteImportedInstructions(vDeleteImportedInstructionsParam);
            if (odt == null || odt.Rows.Count <= 0)
                Model.ExceptionFormating.SendException("Imported Instructions Details Does Not Exist.");
            else
            {
                // Each row becomes one dictionary keyed by column name, in the table's column
                // order.
                for (int i = 0; i < odt.Rows.Count; i++)
                {
                    Dictionary<string, object> oDic = new Dictionary<string, object>();
                    // Column names in a DataTable are distinct, so Add never meets a duplicate key
                    // within one row.
                    for (int j = 0; j < odt.Columns.Count; j++)
                    {
                        // Convert.ToString turns DBNull into an empty string, so both DBNull and
                        // empty text are stored as null. Other values are stored in their string
                        // form, so a quantity of 100 becomes "100".
                        if (!string.IsNullOrEmpty(Convert.ToString(odt.Rows[i][j])))
                            oDic.Add(odt.Columns[j].ColumnName, Convert.ToString(odt.Rows[i][j]));
                        else
                            oDic.Add(odt.Columns[j].ColumnName, null);
                    }
                    oList.Add(oDic);
                }
            }
            return Serialization.Server.Serialize(oList);
        }

        public string setDeleteImportedInstructions(Model.Utility.Addon.DeleteImportedInstructionsParam vDeleteImportedInstructionsParam)
        {
            string strError = string.Empty;
            // The data layer's status string is returned without a HasError check or trimming.
            strError = new dalDeleteImportedInstructions(CurModUser).setDeleteImportedInstructions(vDeleteImportedInstructionsParam);
            return strError;
        }

        private List<Model.Utility.Addon.modDeleteImportedInstructions> FillDeleteImportedInstructions(DataTable vDataTable)
        {
            List<Model.Utility.Addon.modDeleteImportedInstructions> omodDeleteImportedInstructionsList = null;

            if (vDataTable.Rows.Count == 0)
                return null;
            omodDeleteImportedInstructionsList = (from dr in vDataTable.Rows.Cast<DataRow>()
                                         select new Model.Utility.Addon.modDeleteImportedInstructions
                                         {
                                             NSRNO = dr.GetInt64("NSERIALNO"),
                                             CCLIENTID = dr.GetString("CCLIENTBOID"),
                                             DISSUEDATE = dr.GetDateTime("DDATEOFISSUE"),
                                             DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                                             CISINCODE = dr.GetString("CISINCODE"),
                                             NQUANTITY = dr.GetInt64("NQUANTITY"),
                                             CMARKET = dr.GetString("CMARKETCODE"),
                                             NSETTLEMENTNO = dr.GetInt64("CSETTLEMENTNO"),
                                             CDPBPID = dr.GetString("COTHERDPID"),
                                             CMAKER = dr.GetString("CMAKER"),
                                             COTHERCLIENT = dr.GetString("COTHERCLIENTBOID")
                                         }).ToList();
            return omodDeleteImportedInstructionsList;
        }
    }
}
