/*
 * Builds the service tax register for a date range, as either a summary or a detail register
 * chosen by a flag string, and returns it packed for transport. Both public methods call the same
 * data-access query and map the rows through FillServiceTaxRegister. That mapper accepts both
 * result shapes by filling only the columns that are present. For an on-screen summary, a second
 * query fetches the detail of the earliest period, so the client receives both lists together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataAccessLayer.MISReports;
using Model;
using Model.MISReports;
using Model.Settings;
using Model.User;

namespace BusinessLogicLayer.MISReports
{
    public class bllServiceTaxRegister
    {
        #region Local Variable

        /// <summary>
        /// User of the calling session, set once in the constructor and passed to every data-access
        /// object this class creates.
        /// </summary>
        private modUsers _CurrUser;

        private modUsers CurrUser
        {
            get { return _CurrUser; }
            set { _CurrUser = value; }
        }

        #endregion

        #region Constructor

        public bllServiceTaxRegister(modUsers vCurrUser)
        {
            CurrUser = vCurrUser;
        }

        #endregion

        #region Execution Methods

        /// <summary>
        /// Gets the service tax register; for a summary shown on screen the detail of the first period is added as well
        /// </summary>
        public modZipClass getServiceTaxRegister(DateTime vFromDate, DateTime vToDate, string vIsSummaryDetailRegister, bool IsFile)
        {
            dalServiceTaxRegister objDal = new dalServiceTaxRegister(CurrUser);
            ListContainer lstContainer = new ListContainer();
            DataTable dtRegister = objDal.getServiceTaxRegister(vFromDate, vToDate, vIsSummaryDetailRegister);

            if (dtRegister == null) ExceptionFormating.SendMessage("Record Not found");

            // Rows are mapped only when the query returned some; otherwise the "Record Not found"
            // message is sent instead.
            if (dtRegister.Rows.Count > 0)
            {
                List<modServiceTaxRegister> lstRegister = FillServiceTaxRegister(dtRegister);
                // The mapped list is the first entry of the container; a summary shown on screen
                // gets a second entry below.
                lstContainer.Add(lstRegister);

                // The detail query runs only for a summary ("S") that is not being produced as a
                // file. Its start and end dates come from lstRegister[0], which is the row with
                // the earliest DSTARTTRANSACTIONDATE because the mapper sorts by that date. For
                // example, summary rows for two periods fetch the detail ("D") of the earlier
                // period only.
                if (vIsSummaryDetailRegister == "S" && !IsFile)
                {
                    DataTable dtDetail = objDal.getServiceTaxRegister(Convert.ToDateTime(lstRegister[0].DSTARTTRANSACTIONDATE),
                                                                      Convert.ToDateTime(lstRegister[0].DENDTRANSACTIONDATE), "D");
                    // If the detail query returns no rows, FillServiceTaxRegister returns null,
                    // and that null is what gets added as the second entry.
                    List<modServiceTaxRegister> lstDetail = FillServiceTaxRegister(dtDetail);
                    lstContainer.Add(lstDetail);
                }
            }
            else ExceptionFormating.SendMessage("Record Not found");

            return bllBase.ZipListContainer(lstContainer);
        }

        /// <summary>
        /// Gets the service tax register as a list for the report designer
        /// </summary>
        public List<modServiceTaxRegister> getServiceTaxRegister4XtraReport(DateTime vFromDate, DateTime vToDate, string vIsSummaryDetailRegister)
        {
            // Same query and mapping as getServiceTaxRegister but with no detail pass and no
            // zipping, so the report designer receives the plain list.
            dalServiceTaxRegister objDal = new dalServiceTaxRegister(CurrUser);
            List<modServiceTaxRegister> lstRegister = null;
            DataTable dtRegister = objDal.getServiceTaxRegister(vFromDate, vToDate, vIsSummaryDetailRegister);

            if (dtRegister == null) ExceptionFormating.SendMessage("Record Not found");

            // lstRegister stays null when the table has no rows, so null is returned after the
            // message is sent.
            if (dtRegister.Rows.Count > 0) lstRegister = FillServiceTaxRegister(dtRegister);
            else ExceptionFormating.SendMessage("Record Not found");

            return lstRegister;
        }

        #endregion

        #region Local Methods

        /// <summary>
        /// Maps register rows to modServiceTaxRegister and returns null for an empty table. Each
        /// optional column is read only if the table has it, and a missing one gives "" or null, so
        /// summary and detail tables with different columns share one model. Some model fields
        /// differ from their source columns: TAXABLE fills NTAXABLE, AMT fills NBILLAMT and BILLAMT
        /// fills NSMRYBILLAMT. The two transaction dates are read without a check, so both shapes
        /// must carry them. The list is ordered by start date; LINQ OrderBy is stable, so rows with
        /// equal dates keep their query order.
        /// </summary>
        private List<modServiceTaxRegister> FillServiceTaxRegister(DataTable vDataTable)
        {
            List<modServiceTaxRegister> lstRegister = null;

            if (vDataTable.Rows.Count == 0) return null;

            lstRegister = vDataTable.Rows.Cast<DataRow>().Select(dr => new modServiceTaxRegister
            {
                CCLIENTBOID = vDataTable.Columns.Contains("CCLIENTBOID") ? BLLExtension.GetString(dr, "CCLIENTBOID") : "",
                CCLIENTNAME = vDataTable.Columns.Contains("Cclientname") ? BLLExtension.GetString(dr, "Cclientname") : "",
                DSTARTTRANSACTIONDATE = BLLExtension.GetDateTime(dr, "DSTARTTRANSACTIONDATE"),
                DENDTRANSACTIONDATE = BLLExtension.GetDateTime(dr, "DENDTRANSACTIONDATE"),
                NBILLNUMBER = vDataTable.Columns.Contains("NBILLNUMBER") ? BLLExtension.GetNullableDouble(dr, "NBILLNUMBER", 2) : (double?)null,
                NTAXABLE = vDataTable.Columns.Contains("TAXABLE") ? BLLExtension.GetNullableDouble(dr, "TAXABLE", 2) : (double?)null,
                NWITHOUTTAXABLE = vDataTable.Columns.Contains("WITHOUTTAXABLE") ? BLLExtension.GetNullableDouble(dr, "WITHOUTTAXABLE", 2) : (double?)null,
                NBILLAMT = vDataTable.Columns.Contains("AMT") ? BLLExtension.GetNullableDouble(dr, "AMT", 2) : (double?)null,
                NSMRYBILLAMT = vDataTable.Columns.Contains("BILLAMT") ? BLLExtension.GetNullableDouble(dr, "BILLAMT", 2) : (double?)null,
                NSERVICETAX = vDataTable.Columns.Contains("SERVICETAX") ? BLLExtension.GetNullableDouble(dr, "SERVICETAX", 2) : (double?)null,
                NSERVICETAXII = vDataTable.Columns.Contains("SERVICETAXII") ? BLLExtension.GetNullableDouble(dr, "SERVICETAXII", 2) : (double?)null,
                NSERVICETAXIII = vDataTable.Columns.Contains("SERVICETAXIII") ? BLLExtension.GetNullableDouble(dr, "SERVICETAXIII", 2) : (double?)null,
                SWACHABHARATCESS = vDataTable.Columns.Contains("SWACHABHARATCESS") ? BLLExtension.GetNullableDouble(dr, "SWACHABHARATCESS", 2) : (double?)null,
                NKRISHIKALYANCESS = vDataTable.Columns.Contains("KRISHIKALYANCESS") ? BLLExtension.GetNullableDouble(dr, "KRISHIKALYANCESS", 2) : (double?)null,
                CGSTVALUE = vDataTable.Columns.Contains("CGSTVALUE") ? BLLExtension.GetNullableDouble(dr, "CGSTVALUE", 2) : (double?)null,
                SGSTVALUE = vDataTable.Columns.Contains("SGSTVALUE") ? BLLExtension.GetNullableDouble(dr, "SGSTVALUE", 2) : (double?)null,
                UGSTVALUE = vDataTable.Columns.Contains("UGSTVALUE") ? BLLExtension.GetNullableDouble(dr, "UGSTVALUE", 2) : (double?)null,
                IGSTVALUE = vDataTable.Columns.Contains("IGSTVALUE") ? BLLExtension.GetNullableDouble(dr, "IGSTVALUE", 2) : (double?)null
            }).OrderBy(x => x.DSTARTTRANSACTIONDATE).ToList();

            return lstRegister;
        }

        #endregion
    }
}
