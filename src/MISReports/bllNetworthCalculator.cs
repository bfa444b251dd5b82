/*
 * Runs the networth calculation for the given parameters through dalNetworthCalculator and turns
 * each returned row into a NetworthCalculatorparam, the same type as the input. The four input
 * values (financial year, as-on date, company networth, allowed networth) are copied unchanged
 * into every row, while the holding values and percentages come from the table. The list is
 * serialized directly by Serialization.Server.Serialize rather than through
 * bllBase.ZipWithSerialization, so the IsBranch setting does not choose the output form here.
 */
using Model;
using Model.MISReports;
using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;

namespace BusinessLogicLayer.MISReports
{

    #region NetworthCalculator

    public class bllNetworthCalculator : bllBase
    {

        private Model.User.modUsers ow;

        /// <summary>
        /// Set by the constructor and used for the data access call, the IsBranchLogin check and
        /// the log entry's LoginName.
        /// </summary>
        public Model.User.modUsers curMOdUser
        {
            get
            {
                return this.ow;
            }

            set
            {
                this.ow = value;
            }
        }

        public bllNetworthCalculator(Model.User.modUsers ouser)
        {
            this.curMOdUser = ouser;
        }


        #region getNetworthCalculator

        public Model.Settings.modZipClass getNetworthCalculator(NetworthCalculatorparam vNetworthCalculatorparam)
        {
            DataTable dt = null;
            DataAccessLayer.MISReports.dalNetworthCalculator dal = new DataAccessLayer.MISReports.dalNetworthCalculator(this.curMOdUser);
            dt = dal.getNetworthCalculator(vNetworthCalculatorparam);
            if (dt == null || dt.Rows.Count == 0) Model.ExceptionFormating.SendException("Networth Calculator Details Not Found");
            // Several columns fill differently named properties: PROMOTERSMEMBERVALUE fills
            // PromotorsHolding, NETWORTHPER fills PercentHolding, VALUEOFHOLDINGS fills
            // ValueofHolding and PROMOTERSANDBANKSEXCPER fills PercentHoldingNetworth. Select
            // yields one object per row, so the list count equals the table's row count.
            var NetworthCalculator = dt.Rows.Cast<DataRow>().Select(dr => new NetworthCalculatorparam
            {
                FinancialYear = vNetworthCalculatorparam.FinancialYear,
                AsONDate = vNetworthCalculatorparam.AsONDate,
                NetworthofCompany = vNetworthCalculatorparam.NetworthofCompany,
                AllowedNetworth = vNetworthCalculatorparam.AllowedNetworth,
                ClearingMembervalue = dr.GetDouble("CLEARINGMEMBERVALUE"),
                PromotorsHolding = dr.GetDouble("PROMOTERSMEMBERVALUE"),
                BanksHolding = dr.GetDouble("BANKSMEMBERVALUE"),
                All = dr.GetDouble("ALLMEMBERVALUE"),
                PercentHolding = dr.GetDouble("NETWORTHPER"),
                ValueofHolding = dr.GetDouble("VALUEOFHOLDINGS"),
                PercentHoldingNetworth = dr.GetDouble("PROMOTERSANDBANKSEXCPER"),
            }).ToList();

            if (NetworthCalculator.Count == 0) Model.ExceptionFormating.SendException("Record Not Found");

            if (this.curMOdUser.IsBranchLogin)
            {

                // The log text is the method name, the list type's full name and the row count,
                // each on its own line.
                string CommandDetails = string.Format("{1}{0}{2}{0}{3}",
                                                            Environment.NewLine,
                                                            MethodBase.GetCurrentMethod().Name,
                                                            NetworthCalculator.GetType().FullName,
                                                            NetworthCalculator.Count);
                bllHelper.WriteBranchHitLog(this.curMOdUser.LoginName, CommandDetails);
            }

            return Serialization.Server.Serialize(NetworthCalculator);
        }
        #endregion
    }

    #endregion


}
