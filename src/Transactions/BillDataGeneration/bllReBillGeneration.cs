/*
 * Loads and applies re-billing. GetReBillGenerationDetails reads existing bill rows, and
 * SetReBillGenerationDetails has the data layer return updated rows carrying old amount, new
 * amount and difference. Each turns its table into modReBillGeneration items and zips them through
 * bllBase.ZipWithSerialization. The two private fill helpers do the mapping and write the branch
 * hit log, so a log entry appears only when rows came back. A new dalReBillGeneration is built
 * from CurModUser on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model.Transactions.BillDataGeneration;
using DataAccessLayer.Transactions.BillDataGeneration;

namespace BusinessLogicLayer.Transactions.BillDataGeneration
{
    public sealed class bllReBillGeneration
    {
        /// <summary>
        /// Gets or sets the current mod user.
        /// </summary>
        /// <value>
        /// The current mod user.
        /// </value>
        public Model.User.modUsers CurModUser { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="bllReBillGeneration"/> class.
        /// </summary>
        /// <param name="oUser">The o user.</param>
        public bllReBillGeneration(Model.User.modUsers oUser)
        {
            CurModUser = oUser;
        }

        /// <summary>
        /// Gets the count of re bill generation details.
        /// </summary>
        /// <returns></returns>
        public Model.Settings.modZipClass GetReBillGenerationDetails(ReBillPreparationParam vReBillPreparationParam)
        {
            List<modReBillGeneration> lstReBillGenerationDetails = new List<modReBillGeneration>();
            DataTable dtTable = new dalReBillGeneration(CurModUser).GetReBillGenerationDetails(vReBillPreparationParam);
            // The fill helper is called only when at least one row exists, so its null return is
            // not reached from here; with no rows the message is sent and the list stays the empty
            // one created above.
            if (dtTable.Rows.Count > 0)
                lstReBillGenerationDetails = FillReBillGeneration(dtTable);
            else
                Model.ExceptionFormating.SendMessage("Bill Details Does Not Exist.");
            return bllBase.ZipWithSerialization(lstReBillGenerationDetails);
        }


        /// <summary>
        /// Sets the re bill generation details.
        /// </summary>
        /// <returns></returns>
        public Model.Settings.modZipClass SetReBillGenerationDetails(ReBillPreparationParam vReBillPreparationParam)
        {
            List<modReBillGeneration> lstReBillGenerationDetails = new List<modReBillGeneration>();
            DataTable dtTable = new dalReBillGeneration(CurModUser).SetReBillGenerationDetails(vReBillPreparationParam);
            // Same pattern as the read, but rows go through FillUpdatedBillGeneration, because the
            // update result uses different column names.
            if (dtTable.Rows.Count > 0)
                lstReBillGenerationDetails = FillUpdatedBillGeneration(dtTable);
            else
                Model.ExceptionFormating.SendMessage("Updated Bill Details Does Not Exist.");
            return bllBase.ZipWithSerialization(lstReBillGenerationDetails);
        }
        /// <summary>
        /// Fills the re bill generation.
        /// </summary>
        /// <param name="vDataTable">The vdata table.</param>
        /// <returns></returns>
        private List<modReBillGeneration> FillReBillGeneration(DataTable vDataTable)
        {
            List<modReBillGeneration> lstObj = null;
            if (vDataTable.Rows.Count == 0) return null;
            // MinValue is used for any date column the result lacks.
            DateTime mDummyDate = DateTime.MinValue;

            // Every column is tested with Columns.Contains, so one mapper serves result sets
            // carrying only some of these columns: a missing text column gives an empty string and
            // a missing number gives 0. A table with only CCLIENTBOID and NBILLNUMBER, for
            // example, yields items whose dates are DateTime.MinValue and whose amounts are 0.
            lstObj = (from DataRow dr in vDataTable.Rows
                      select new modReBillGeneration
                      {
                          DSTARTDATE = ((vDataTable.Columns.Contains("DSTARTTRANSACTIONDATE")) ? dr.GetDateTime(@"DSTARTTRANSACTIONDATE") : mDummyDate),
                          DTODATE = ((vDataTable.Columns.Contains("DENDTRANSACTIONDATE")) ? dr.GetDateTime(@"DENDTRANSACTIONDATE") : mDummyDate),
                          CBOID = ((vDataTable.Columns.Contains("CCLIENTBOID")) ? dr.GetString(@"CCLIENTBOID") : ""),
                          CCLIENTNAME = ((vDataTable.Columns.Contains("CCLIENTNAME")) ? dr.GetString(@"CCLIENTNAME") : ""),
                          NBILLNO = ((vDataTable.Columns.Contains("NBILLNUMBER")) ? dr.GetInt64(@"NBILLNUMBER") : 0),
                          NBILLAMOUNT = ((vDataTable.Columns.Contains("NBILLAMOUNT")) ? dr.GetDouble(@"NBILLAMOUNT") : 0),
                          NOLDAMOUNT = ((vDataTable.Columns.Contains("NOLDAMOUNT")) ? dr.GetDouble(@"NOLDAMOUNT") : 0),
                          NNEWAMOUNT = ((vDataTable.Columns.Contains("NNEWAMOUNT")) ? dr.GetDouble(@"NNEWAMOUNT") : 0),
                          NDIFF = ((vDataTable.Columns.Contains("NDIFF")) ? dr.GetDouble(@"NDIFF") : 0),
                          CSTATUS = ((vDataTable.Columns.Contains("CSTATUS")) ? dr.GetString(@"CSTATUS") : ""),
                      }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                // Log entry of method name, list type and item count on separate lines, written
                // only for branch logins.
                string strLog = string.Format(@"{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstObj.GetType().FullName, lstObj.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLog);
            }
            return lstObj;
        }

        /// <summary>
        /// Fills the updated bill generation.
        /// </summary>
        /// <param name="vDataTable">The vdata table.</param>
        /// <returns></returns>
        private List<modReBillGeneration> FillUpdatedBillGeneration(DataTable vDataTable)
        {
            List<modReBillGeneration> lstObj = null;
            if (vDataTable.Rows.Count == 0) return null;

            // Unlike FillReBillGeneration, columns are read without a Contains test, so the update
            // result must carry all nine of STARTDATE, ENDDATE, BOID, CLIENTNAME, BILLNO,
            // OLDAMOUNT, NEWAMOUNT, DIFFERENCE and STATUS; NBILLAMOUNT is not assigned by this
            // mapper.
            lstObj = (from DataRow dr in vDataTable.Rows
                      select new modReBillGeneration
                      {
                          DSTARTDATE = dr.GetDateTime(@"STARTDATE"),
                          DTODATE = dr.GetDateTime("ENDDATE"),
                          CBOID = dr.GetString("BOID"),
                          CCLIENTNAME = dr.GetString("CLIENTNAME"),
                          NBILLNO = dr.GetInt64("BILLNO"),
                          NOLDAMOUNT = dr.GetDouble("OLDAMOUNT"),
                          NNEWAMOUNT = dr.GetDouble("NEWAMOUNT"),
                          NDIFF = dr.GetDouble("DIFFERENCE"),
                          CSTATUS = dr.GetString("STATUS")
                      }).ToList();

            if (CurModUser.IsBranchLogin)
            {
                string strLog = string.Format(@"{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstObj.GetType().FullName, lstObj.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, strLog);
            }
            return lstObj;
        }
    }
}
