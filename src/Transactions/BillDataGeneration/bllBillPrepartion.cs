/*
 * Supports bill generation. It checks a requested bill date against the last bill date, the
 * administrator lock and bills already made, and it loads bill and obligation details. It also
 * finds transaction dates and closing rates missing in a range, and passes corrected closing rates
 * to the data layer. Each method builds a new dalBillPrepartion with CurModUser, which the
 * constructor sets. Row mapping for bills is shared in FillBillPrepartion, used by both
 * bill-detail methods, and results go out zipped or unzipped through bllBase depending on the
 * method.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using Model;
using Model.Settings;
using Model.User;
using BusinessLogicLayer;
using DataAccessLayer.Transactions.BillDataGeneration;
using Model.Transactions.BillDataGeneration;


namespace BusinessLogicLayer.Transactions.BillDataGeneration
{
    public sealed class bllBillPrepartion
    {
        public modUsers CurModUser { get; set; }

        public bllBillPrepartion(modUsers oUser)
        {
            CurModUser = oUser;
        }


        public modZipClass getBillDateValidity(DateTime vBillDate)
        {
            // Combines the two checks made before preparing bills: the last bill date and the lock
            // message for the requested date.
            var BillPreparationParam = new BillPreparationParam();
            // Convert.ToDateTime on a null object returns DateTime.MinValue. So when
            // GetLastBillDate returns null, ToDate becomes DateTime.MinValue rather than raising
            // an error here.
            BillPreparationParam.ToDate = System.Convert.ToDateTime(GetLastBillDate());
            BillPreparationParam.cIsBillLocked = GetCheckLockedBillDate(vBillDate);

            var objmod = bllBase.SerializationWithoutZip(BillPreparationParam);
            return objmod;
        }

        /// <summary>
        /// Get Last Bill Date
        /// </summary>
        /// <returns>vLastBillDate</returns>
        public DateTime? GetLastBillDate()
        {
            DateTime? vLastBillDate = null;

            DataTable vDataTable = new dalBillPrepartion(CurModUser).GetLastBillDate();
            // A non-null first cell in the first row is required; anything else is reported
            // through SendMessage and leaves the result null.
            if (vDataTable != null && vDataTable.Rows.Count > 0 && vDataTable.Rows[0][0] != System.DBNull.Value)
                vLastBillDate = Convert.ToDateTime(vDataTable.Rows[0][0]);
            else
                Model.ExceptionFormating.SendMessage("Last Bill Date Details Does Not Exist.");

            return vLastBillDate;
        }

        private string GetCheckLockedBillDate(DateTime vBillDate)
        {
            long vCheckLockedBillDate = 0;
            string strMessage = string.Empty;

            DataTable vDataTable = new dalBillPrepartion(CurModUser).GetCheckLockedBillDate(vBillDate);
            if (vDataTable != null && vDataTable.Rows.Count > 0 && vDataTable.Rows[0][0] != System.DBNull.Value)
            {
                // A value of zero or less means the date is locked and yields the lock text. A
                // positive value leaves the message empty, so an empty string means the date is
                // not locked.
                vCheckLockedBillDate = System.Convert.ToInt64(vDataTable.Rows[0][0]);

                if (vCheckLockedBillDate <= 0)
                    strMessage = "Bill Generation for this Date is Locked by System Administrator";
            }
            else
                Model.ExceptionFormating.SendMessage("Lock Bill Date Details Does Not Exist.");

            return strMessage;
        }

        public string GetCheckExistingBill(DateTime vBillDate)
        {
            long vNoOfBills = 0;
            string vMessage = string.Empty;

            DataTable vDataTable = new dalBillPrepartion(CurModUser).GetCheckExistingBill(vBillDate);
            if (vDataTable != null && vDataTable.Rows.Count > 0)
            {
                // The first cell is taken as the number of bills already made for the date. Any
                // positive number turns into a confirmation question, while zero or no rows gives
                // an empty string.
                vNoOfBills = System.Convert.ToInt64(vDataTable.Rows[0][0]);

                if (vNoOfBills > 0)
                    vMessage = "Bill Already Generated. Do You Want Continue...?";
            }

            return vMessage;
        }

        public modZipClass GetBillPreparationDetails(BillPreparationParam vBillPreparationParam, out string vReturnMessage)
        {
            List<modBillPrepartion> lstBillPreparation = new List<modBillPrepartion>();

            // The data layer fills vReturnMessage. An empty result is reported as missing bill
            // details, and an empty list is still zipped and returned.
            DataTable vBillPreparationDs = new dalBillPrepartion(CurModUser).GetBillPreparationDetails(vBillPreparationParam, out vReturnMessage);
            if (vBillPreparationDs != null && vBillPreparationDs.Rows.Count > 0)
                lstBillPreparation = FillBillPrepartion(vBillPreparationDs);
            else
                Model.ExceptionFormating.SendMessage("Bill Details Does Not Exist.");

            return bllBase.ZipWithSerialization(lstBillPreparation);
        }

        public modZipClass GetObligationBillDetails(BillPreparationParam vBillPreparationParam, out string vReturnMessage)
        {
            List<modBillPrepartion> lstBillPreparation = new List<modBillPrepartion>();

            // Unlike GetBillPreparationDetails, an empty result is not reported, so the caller
            // just gets an empty list.
            DataTable vBillPreparationDs = new dalBillPrepartion(CurModUser).GetObligationBillDetails(vBillPreparationParam, out vReturnMessage);
            if (vBillPreparationDs != null && vBillPreparationDs.Rows.Count > 0)
                lstBillPreparation = FillBillPrepartion(vBillPreparationDs);

            return bllBase.ZipWithSerialization(lstBillPreparation);
        }

        public modZipClass GetMissingTranDates(DateTime vStartDate, DateTime vEndDate)
        {
            dalBillPrepartion dalBillPrepartion = new dalBillPrepartion(CurModUser);
            List<modMissingTranDate> lstMissingTranDate = new List<modMissingTranDate>();

            DateTime vDtFrom = vStartDate;
            // Queries one day at a time from vStartDate through vEndDate, both inclusive. A start
            // and end three days apart give four queries, and an end before the start gives none.
            // Only the first row of each day's result is kept, with its three columns read by
            // position as text.
            for (int IntI = 0; IntI <= vEndDate.Subtract(vStartDate).Days; IntI++)
            {
                DataTable vDataTable = dalBillPrepartion.GetMissingTranDates(vDtFrom);
                if (vDataTable != null)
                {
                    if (vDataTable.Rows.Count > 0)
                        lstMissingTranDate.Add(new modMissingTranDate()
                        {
                            dMissingDate = System.Convert.ToString(vDataTable.Rows[0][0]),
                            cIsHoliday = System.Convert.ToString(vDataTable.Rows[0][1]),
                            cDescription = System.Convert.ToString(vDataTable.Rows[0][2])
                        });
                }
                vDtFrom = vDtFrom.AddDays(1);
            }

            return bllBase.SerializationWithoutZip(lstMissingTranDate);
        }

        public modZipClass GetMissingClosingRate(DateTime vFromDate, DateTime vToDate)
        {
            List<modMissingCloseRate> lstMissingCloseRate = new List<modMissingCloseRate>();
            // Rows are mapped by column name. An empty result is reported through SendMessage, and
            // the empty list is still zipped and returned.
            DataTable vDataTable = new dalBillPrepartion(CurModUser).GetMissingClosingRate(vFromDate, vToDate);
            if (vDataTable != null && vDataTable.Rows.Count > 0)
            {
                lstMissingCloseRate = (from DataRow dr in vDataTable.Rows
                                       select new modMissingCloseRate
                                       {
                                           dMissingDate = BLLExtension.GetDateTime(dr, "DTRANSACTIONDATE"),
                                           cISINCode = BLLExtension.GetString(dr, "CISINCODE"),
                                           nCloseRate = BLLExtension.GetDouble(dr, "CLOSINGRATE")
                                       }).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    string strMessage = (string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstMissingCloseRate.GetType().FullName, lstMissingCloseRate.Count));

                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strMessage);
                }
            }
            else
                Model.ExceptionFormating.SendMessage("Missing Closing Rate Details Does Not Exist.");

            return bllBase.ZipWithSerialization(lstMissingCloseRate);
        }

        public string SetMissingClosingRate(string vFileName)
        {
            // The file name is passed to the data layer, which does the update and returns the
            // message handed back here.
            string strMessage = new dalBillPrepartion(CurModUser).SetMissingClosingRate(vFileName);

            return strMessage;
        }
         
        private List<modBillPrepartion> FillBillPrepartion(DataTable vDataTable)
        {
            List<modBillPrepartion> lstBillPreparation = null;
            // An empty table gives null, but both callers only call this with at least one row, so
            // they get a filled list.
            if (vDataTable != null && vDataTable.Rows.Count == 0) return null;
          
                lstBillPreparation = (from DataRow dr in vDataTable.Rows
                                      select new modBillPrepartion()
                                      {
                                          dFromDate = BLLExtension.GetDateTime(dr, "FromDate"),
                                          dToDate = BLLExtension.GetDateTime(dr, "ToDate"),
                                          cBoid = BLLExtension.GetString(dr, "BoId"),
                                          cClientName = BLLExtension.GetString(dr, "ClientName"),
                                          cBillNo = BLLExtension.GetString(dr, "BillNo"),
                                          nBillAmount = BLLExtension.GetDouble(dr, "BillAmount"),
                                          cStatus = BLLExtension.GetString(dr, "Status")
                                      }).ToList();

                // The hit log here records this helper's own method name, not the name of the
                // public method that called it.
                if (CurModUser.IsBranchLogin)
                {
                    string strMessage = (string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstBillPreparation.GetType().FullName, lstBillPreparation.Count));

                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, strMessage);
                }
                return lstBillPreparation;
          
        }
    }
}
