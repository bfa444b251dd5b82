/*
 * Builds a per-client breakdown of billed charges. getClientChargesBifurcation gets a DataTable
 * from dalClientChargesBifurcation using the user supplied to the constructor. When the table is
 * null or empty it reports "Record Not found" through ExceptionFormating.SendMessage. Otherwise it
 * maps each row into a modClientChargesBifurcation through FillClientChargesBifurcation, which
 * also writes a branch-hit log for branch logins. The list is returned packed by Server.Serialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Reflection;
using Model;
using Model.User;
using DataAccessLayer.MISReports;
using Model.MISReports;
using Model.Settings;
using Serialization;
namespace BusinessLogicLayer.MISReports
{
    public class bllClientChargesBifurcation
    {
        #region Variable Decelration
        modUsers _CurrUser;
        /// <summary>
        /// Private here, unlike the public user property in the sibling report classes, so the user
        /// can only be set through the constructor.
        /// </summary>
        private modUsers CurrUser
        {
            get { return _CurrUser; }
            set { _CurrUser = value; }
        }
        
        #endregion

        #region Constructor
        public bllClientChargesBifurcation(modUsers vCurrUser)
        {
            CurrUser = vCurrUser;
        }
        #endregion

        #region Function
        /// <summary>
        /// The result list starts empty rather than null, so if control gets past SendMessage on an
        /// empty table, an empty list is what gets serialized.
        /// </summary>
        public modZipClass getClientChargesBifurcation(ClientChargesBifurcationParam vClientChargesBifurcationParam)
        {
            dalClientChargesBifurcation _dalClientChargesBifurcation = new dalClientChargesBifurcation(CurrUser);
            List<modClientChargesBifurcation> _modClientChargesBifurcation = new List<modClientChargesBifurcation>();
            DataTable dtClientBillCharges = _dalClientChargesBifurcation.getClientChargesBifurcation(vClientChargesBifurcationParam);
            if (dtClientBillCharges == null)
                ExceptionFormating.SendMessage("Record Not found");

            if (dtClientBillCharges.Rows.Count == 0)
                ExceptionFormating.SendMessage("Record Not found");
            else
                _modClientChargesBifurcation = FillClientChargesBifurcation(dtClientBillCharges);

            return Server.Serialize(_modClientChargesBifurcation);
        }
        private List<modClientChargesBifurcation> FillClientChargesBifurcation(DataTable vDataTable)
        {
            List<modClientChargesBifurcation> vmodClientChargesBifurcation = null;

            // Only reached with rows from the public method, so this null return serves only a new
            // caller.
            if (vDataTable.Rows.Count == 0)
                return null;

            // Each charge column fills one property, mostly after gaining an N prefix, e.g.
            // DPCHARGES to NDPCHARGES and BILLAMT to NBILLAMT.
            vmodClientChargesBifurcation = (from DataRow dr in vDataTable.Rows
                                            select new modClientChargesBifurcation
                                             {
                                                 // CLIENTNAME and BRANCHNAME gain a C prefix, while
                                                 // NAMCCHG and SWACHABHARATCESS keep their column
                                                 // names. The Krishi Kalyan cess and the four GST
                                                 // columns are named in mixed case in the table.
                                                 // Every amount is read as a double.
                                                 CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                                 CCLIENTNAME = dr.GetString("CLIENTNAME"),
                                                 CBRANCHNAME = dr.GetString("BRANCHNAME"),
                                                 NBILLAMT = dr.GetDouble("BILLAMT"),
                                                 NDPCHARGES = dr.GetDouble("DPCHARGES"),
                                                 NNSDLCHARGES = dr.GetDouble("NSDLCHARGES"),
                                                 NAMCCHG = dr.GetDouble("NAMCCHG"),
                                                 NSTAMPCHARGES = dr.GetDouble("STAMPCHARGES"),
                                                 NSPEEDECHARGES = dr.GetDouble("SPEEDECHARGES"),
                                                 NCOURIERCHG = dr.GetDouble("COURIERCHG"),
                                                 NSERVICETAX = dr.GetDouble("SERVICETAX"),
                                                 NEDUCATIONSERVICETAX = dr.GetDouble("EDUCATIONSERVICETAX"),
                                                 NPRISERVICETAX = dr.GetDouble("PRISERVICETAX"),
                                                 NTOTALTRAN = dr.GetDouble("TOTALTRAN"),
                                                 SWACHABHARATCESS = dr.GetDouble("SWACHABHARATCESS"),
                                                 NKRISHIKALYANCESS = dr.GetDouble("Krishikalyancess"),
                                                 NCGSTVALUE=dr.GetDouble("Ncgstvalue"),
                                                 NSGSTVALUE = dr.GetDouble("Nsgstvalue"),
                                                 NUGSTVALUE=dr.GetDouble("Nugstvalue"),
                                                 NIGSTVALUE=dr.GetDouble("Nigstvalue")

                                             }).ToList();

            if (CurrUser.IsBranchLogin)
            {
                // Logs the method name FillClientChargesBifurcation, the list type full name and
                // the row count on three lines.
                string strMsg = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, vmodClientChargesBifurcation.GetType().FullName, vmodClientChargesBifurcation.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, strMsg);
            }
            return vmodClientChargesBifurcation;
        }
        #endregion
    }
}
